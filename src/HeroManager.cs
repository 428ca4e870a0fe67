/*
 * Reports the hero's 2D position to the server through an unreliable operation. A coroutine
 * started in Start wakes once a second and sends only when the hero has moved more than one unit
 * since the last report.
 */
using System.Collections;
using Hope.Common.Code;
using Hope.Common.Model;
using MongoDB.Bson;
using UnityEngine;

public class HeroManager : MonoBehaviour
{
    public static  HeroManager  Instance;
    public         Transform    HeroTransform;
    public static  ObjectId     Id;
    public         int          PlayerId;
    public         string       PlayerName;
    /// <summary>
    /// Starts at the origin. The first tick therefore sends unless the hero is within one unit of
    /// (0,0,0).
    /// </summary>
    private        Vector3      _lastPosition;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(SendPosition());
    }

    private IEnumerator SendPosition()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (Vector3.Distance(HeroTransform.position, _lastPosition) > 1)
            {
                _lastPosition = HeroTransform.position;
                float x = _lastPosition.x;
                float y = _lastPosition.y;
                // Only x and y are kept; z is always sent as 0.
                var position = new Vector(x, y, 0);
                Debug.LogFormat("发送坐标 {0}",position);
                NetworkFactory.SendUnReliableOperation(OperationCode.MapUpdatePosition, 10, position, ObjectId.Empty);
            }
        }
    }
}
