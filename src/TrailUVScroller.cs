/*
 * Scrolls the main texture of one material slot each frame, adding elapsed time multiplied by a
 * speed for each axis.
 */
using UnityEngine;

public class TrailUVScroller : MonoBehaviour {

    [SerializeField] private int _targetMaterialSlot;
    [SerializeField] private float _speedY = 0.5f;

    [SerializeField] private float _speedX;

    private float _timeWentX;
    private float _timeWentY;

    void Update()
    {
        _timeWentY += Time.deltaTime * _speedY;
        _timeWentX += Time.deltaTime * _speedX;

        // Reading materials gives this renderer its own material instances, so the scroll does not
        // change the shared material asset.
        GetComponent<Renderer>()
            .materials[_targetMaterialSlot]
            .SetTextureOffset("_MainTex", new Vector2(_timeWentX, _timeWentY));
    }
}
