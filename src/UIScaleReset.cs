/*
 * Records the local scale on Awake, then 0.1 seconds after Start moves the object under
 * TargetParent, or its grandparent when none is set, and restores that scale.
 */
using UnityEngine;

public class UIScaleReset : MonoBehaviour
{
    Vector3 startScale;
    [SerializeField] GameObject TargetParent;

    // Use this for initialization
    void Awake()
    {
        startScale = transform.localScale;
    }

    void Start()
    {
        Invoke("ResetFunction", 0.1f);
    }

    void Update()
    {

    }

    void ResetFunction()
    {
        if (TargetParent)
        {
            transform.parent = TargetParent.transform;
        }
        else
        {
            transform.parent = transform.parent.parent;
        }

        transform.localScale = startScale;
    }
}
