/*
 * Flies a plane right one unit per physics step. Past the right edge it wins if all buildings are
 * destroyed, and otherwise wraps to the left five units lower and reloads. Touching anything but
 * the floor shows an explosion and loses.
 */
using UnityEngine;

public class CityboomPlane : MonoBehaviour
{
    private const int xMin = -10;
    private const int xMax = 170;

    private const float verticalDelta = 5f;
    private const float speed = 1f;

    [SerializeField] private GameObject explosionPrefab;

    private CityboomEnding ending;
    private RectTransform rectTransform;

    void Start()
    {
        ending = FindObjectOfType<CityboomEnding>();
        rectTransform = (RectTransform) gameObject.transform;
    }

    void FixedUpdate()
    {
        if (rectTransform.anchoredPosition.x > xMax)
        {
            if (ending.AreAllBuildingsDestroyed())
            {
                // Disabling the component stops FixedUpdate, so Win is called only once.
                enabled = false;
                ending.Win();
            }
            else
            {
                // For example, leaving at (171, 100) puts the plane at (-10, 95) for its next
                // pass.
                var delta = rectTransform.anchoredPosition;
                delta.y -= verticalDelta;
                delta.x = xMin;

                rectTransform.anchoredPosition = delta;
                ending.Reload();
            }
        }
        else
        {
            rectTransform.anchoredPosition = new Vector2((speed + rectTransform.anchoredPosition.x), rectTransform.anchoredPosition.y);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name != "Floor")
        {
            var explosionGO = Instantiate(explosionPrefab);
            var explosion = (RectTransform) explosionGO.transform;

            explosion.SetParent(rectTransform.parent);
            explosion.anchoredPosition = rectTransform.anchoredPosition;
            explosion.rotation = rectTransform.rotation;
            // The plane's explosion uses a fixed double scale, unlike the bomb's, which copies its
            // target's scale.
            explosion.localScale = new Vector3(2.0f, 2.0f, 2.0f);

            Destroy(explosionGO, .25f);

            ending.Lose();
        }
    }
}
