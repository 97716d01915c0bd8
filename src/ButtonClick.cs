/*
 * Forwards UI clicks by reflection: on a click it finds the target's component by type name and
 * invokes its named public method, passing this GameObject as the sole argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClick : MonoBehaviour, IPointerClickHandler
{
    public GameObject target;
    public string script;
    public string method;
    object[] args;
    Component component;
 
 
    void Start() {
        args = new object[]{gameObject};
    }
   public virtual void OnPointerClick(PointerEventData eventData)
    {
        component = target.GetComponent(script);

        System.Type thisType = component.GetType();

        System.Reflection.MethodInfo methodInfo = thisType.GetMethod(method);

        methodInfo.Invoke(component, args);

    }
    
}
