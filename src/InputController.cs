/*
 * Turns a pointer click into a pathfinding move. The screen point becomes a world point, 2D
 * colliders at that point are logged, and the AILerp agent is sent there at the
 * GameManager.MmoZOrder depth.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour,IPointerClickHandler
{
    public AILerp AI;
    public Doozy.Runtime.Nody.FlowController FlowController;

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector3 click = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0f));

        RaycastHit2D[] hits     = Physics2D.RaycastAll(click, Vector2.zero);
        var            allHits2 = new List<GameObject>();
        foreach (RaycastHit2D raycastHit2D in hits)
        {
            Debug.LogFormat("you clicked "+ raycastHit2D.collider.gameObject);
        }

        // SearchPath asks for a new path at once, instead of leaving the agent on its old path
        // until its next repath.
        AI.destination = new Vector3(click.x, click.y, GameManager.MmoZOrder);
        AI.SearchPath();
    }
}
