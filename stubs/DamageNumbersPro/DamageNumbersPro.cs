// Stand-in for DamageNumbersPro: a spawned number is a GameObject that holds its text and goes away after its lifetime, as src calls it.
using UnityEngine;

namespace DamageNumbersPro
{
    public class DamageNumber : MonoBehaviour
    {
        public bool enableNumber = true, enableLeftText, enableRightText;
        public float number, lifetime = 2f;
        public string leftText = "", rightText = "";

        void Start() => Destroy(gameObject, lifetime);

        /// <summary>Spawns a copy of this prefab at the position.</summary>
        public DamageNumber Spawn(Vector3 newPosition)
        {
            var copy = Instantiate(this, transform.parent);
            copy.transform.position = newPosition;
            copy.gameObject.SetActive(true);
            return copy;
        }

        /// <summary>Moves the number under rectParent at the anchored position.</summary>
        public void SetAnchoredPosition(Transform rectParent, Vector2 anchoredPosition)
        {
            transform.SetParent(rectParent, false);
            ((RectTransform)transform).anchoredPosition = anchoredPosition;
            transform.localPosition = anchoredPosition;
        }
    }

    public class DamageNumberGUI : DamageNumber { }
}
