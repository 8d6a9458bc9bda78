using UnityEngine;

public class tk2dUnityAnimatorSpriteHook : MonoBehaviour
{
    [SerializeField]
    private tk2dBaseSprite baseSprite;  //link to the animated tk2dSprite

    public Color animColor; //current animated color
    public float scaleX; //current animated scale_x
    public float scaleY; //current animated scale_y

    /// <summary>
    /// The Animator drives the public fields, and this copies them into the tk2d sprite. The sprite
    /// is written only on change, and baseSprite must be assigned.
    /// </summary>
    public void Update()
    {
        //if colors are not equal - set tk2d color to animated
        if (baseSprite.color != animColor)
        {
            baseSprite.color = animColor;
        }

        //if scales are not equal - set tk2d sprite size to animated
        if (baseSprite.scale.x != scaleX || baseSprite.scale.y != scaleY)
        {
            baseSprite.scale = new Vector3(scaleX, scaleY, baseSprite.scale.z);
        }
    }
}
