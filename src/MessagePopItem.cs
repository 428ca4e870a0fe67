using UnityEngine;
using UnityEngine.UI;

public class MessagePopItem : MonoBehaviour
{
    public Text MyText;
    private Transform _transform;
    private Vector3 startPosition;
    public float Duration;
    public float Speed;
    private float totalTime;
    // Start is called before the first frame update
    void Start()
    {
        // Caches the transform and the starting position, which Update rises from.
        _transform = transform;
        startPosition = _transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        totalTime += Time.deltaTime;
        _transform.localPosition =
            new Vector3(startPosition.x, startPosition.y+Speed*totalTime, startPosition.z);

        // The item rises at Speed units per second and destroys itself once Duration seconds have
        // passed; a Duration of 0 ends it on the first frame.
        if (totalTime >= Duration)
        {
            Destroy(this.gameObject);
        }
    }
}
