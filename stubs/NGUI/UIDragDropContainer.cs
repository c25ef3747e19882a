// Stand-in for NGUI: UIDragDropContainer, the mark of an object that dragged items can be dropped on.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
}
