/*
 * Falls one unit per physics step and, on its first trigger contact, either hides a non-floor
 * object behind a quarter-second explosion or, on the floor, marks the ending's bombs as
 * inaccurate; it then destroys itself.
 */
using UnityEngine;

public class CityboomBomb : MonoBehaviour
{
    [SerializeField] private GameObject explosionPrefab;

    private RectTransform rectTransform;
    private bool exploded;

    public AudioClip explosionClip;

    void Start()
    {
        rectTransform = (RectTransform) gameObject.transform;
    }

    void FixedUpdate()
    {
        var pos = rectTransform.anchoredPosition;
        pos.y--;
        rectTransform.anchoredPosition = pos;
    }

    void OnTriggerEnter(Collider other)
    {
        // Destroy only takes effect after the current step, so this flag stops a second overlap in
        // the same step from exploding again.
        if (exploded) return;

        if (other.name != "Floor")
        {
            var rt = (RectTransform) other.transform;

            var explosionGO = Instantiate(explosionPrefab);
            var explosion = (RectTransform) explosionGO.transform;

            // Parenting to the target's parent keeps the copied anchoredPosition in the same
            // coordinate space as the target.
            explosion.SetParent(rt.parent);
            explosion.anchoredPosition = rt.anchoredPosition;
            explosion.rotation = rt.rotation;
            explosion.localScale = rt.localScale;

            Destroy(explosionGO, .25f);

            other.gameObject.SetActive(false);

            AudioSource.PlayClipAtPoint(explosionClip, transform.position);
        }
        else
        {
            (Game.instance.activeEnding as CityboomEnding).AllBombsAccurate = false;
        }

        Destroy(gameObject);
        exploded = true;
    }
}
