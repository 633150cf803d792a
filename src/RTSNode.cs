using UnityEngine;

public class RTSNode : RTSEntity {

	public Node node;
    /// <summary>
    /// Left empty on purpose. Nodes must neither broadcast death nor be destroyed.
    /// </summary>
    public override void OnDeath() {
        // do *NOT* call base.OnDeath()
        // do *NOT* self-destruct, the node tracking will go nuts!
    }

    // nodes to have no inspector
    public override void ShowInspector(bool editable) {
    }

    public override void OnStart() {
        base.OnStart();
        // The node lookup can fail, and then node stays null.
        node = GridManager.grid.GetNodeForPos(transform.position, true);
        if (node == null) {
            Debug.Log("Couldn't find node for position " + transform.position);
        }
    }
}
