// Stand-in for 2D Toolkit (tk2d): the sprite, text mesh, scrollable area and camera members that the game calls.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    // The names of the sprite collection's sprites, in order.
    public string[] spriteNames = new string[0];

    public int GetSpriteIdByName(string name)
    {
        return System.Array.IndexOf(spriteNames, name);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
    public float Value;

    public void SetScrollPercentWithoutEvent(float percent)
    {
        Value = percent;
    }
}

public class tk2dCamera : MonoBehaviour
{
}
