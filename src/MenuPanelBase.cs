using UnityEngine;

/// <summary>
/// A menu panel MenuPanels opens from its prefab: init, show, setupInfo(arg) when opened, closeMe when closed.
/// </summary>
public abstract class MenuPanelBase : MonoBehaviour
{
	protected Transform myTransform;
	protected AnimatedMenuElement animatedMenuElement;

	void Awake()
	{
		myTransform = transform;
		animatedMenuElement = GetComponent<AnimatedMenuElement>();
	}

	void OnDestroy()
	{
		destroyed();
	}

	public void open(string arg)
	{
		init();
		show();
		setupInfo(arg);
	}

	public void close()
	{
		closeMe();
	}

	public abstract void init();
	public abstract void show();
	protected abstract void closeMe();
	protected abstract void destroyed();

	protected virtual void setupInfo(string arg)
	{
	}
}
