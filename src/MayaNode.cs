using UnityEngine;

/// <summary>
/// Base node type. Compute does nothing unless a subclass overrides it.
/// </summary>
public abstract class MayaNode : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public string nodeName;
    public bool isInvokedExternally; // allow for custom evaluation of a node

    public virtual void Compute()
    {
    }
}
