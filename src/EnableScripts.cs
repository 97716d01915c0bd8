/*
 * On the first collision, enables every MonoBehaviour on this object and its parents, then
 * destroys this component.
 */
using System;
using UnityEngine;

/// <summary>
/// 启用和关闭角色脚本在不同情况下的特殊逻辑
/// </summary> 
 public class EnableScripts : MonoBehaviour
{
    [NonSerialized]
    public float enableTime = 1;

    void Start()
    {
    }

    void Update()
    {
        // Counts down without a floor and goes negative.
        enableTime -= Time.deltaTime;
    }

    private void OnCollisionEnter(Collision collision)
    {
        enableScripts();
    }

    void enableScripts()
    {
        foreach (var script in transform.GetComponentsInParent<MonoBehaviour>())
        {
            script.enabled = true;
        }
        Destroy(this);
    }

}
