using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the menu panels from their prefabs (Prefabs/Menu/Panels/&lt;MENUPANEL&gt;) and keeps the open ones in a stack.
/// </summary>
public class MenuPanels : MonoBehaviour
{
	public static MenuPanels instance;

	List<Gval.MENUPANEL> openTypes = new List<Gval.MENUPANEL>();
	List<Transform> openPanels = new List<Transform>();

	void Awake()
	{
		instance = this;
	}

	public void showPanel(Gval.MENUPANEL panel)
	{
		showPanel(panel, null);
	}

	public void showPanelAsync(Gval.MENUPANEL panel)
	{
		showPanel(panel, null);
	}

	// An already open panel stays as it is.
	public void showPanel(Gval.MENUPANEL panel, string arg)
	{
		if (isPanelActive(panel))
			return;
		GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Menu/Panels/" + panel));
		go.transform.SetParent(transform, false);
		openTypes.Add(panel);
		openPanels.Add(go.transform);
		MenuPanelBase panelBase = go.GetComponent<MenuPanelBase>();
		if (panelBase != null)
			panelBase.open(arg);
	}

	public bool isPanelActive(Gval.MENUPANEL panel)
	{
		return getInstance(panel) != null;
	}

	public Transform getInstance(Gval.MENUPANEL panel)
	{
		forgetDestroyed();
		int i = openTypes.LastIndexOf(panel);
		return i < 0 ? null : openPanels[i];
	}

	void forgetDestroyed()
	{
		for (int i = openPanels.Count - 1; i >= 0; i--)
			if (openPanels[i] == null)
			{
				openPanels.RemoveAt(i);
				openTypes.RemoveAt(i);
			}
	}

	// A MenuPanelBase hides itself (and is destroyed when hidden); any other panel goes at once.
	public void closeLastPanel()
	{
		forgetDestroyed();
		if (openPanels.Count == 0)
			return;
		Transform last = openPanels[openPanels.Count - 1];
		openPanels.RemoveAt(openPanels.Count - 1);
		openTypes.RemoveAt(openTypes.Count - 1);
		ProgressPanelsV2.instance.panelClosed(last);
		MenuPanelBase panelBase = last.GetComponent<MenuPanelBase>();
		if (panelBase != null)
			panelBase.close();
		else
			Destroy(last.gameObject);
	}
}
