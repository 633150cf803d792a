/*
 * An empty component with no fields or methods of its own.
 */
using UnityEngine;
using PathFindingSupport;

public class PathFinding : MonoBehaviour {

}
