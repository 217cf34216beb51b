// Stand-in for 2D Toolkit's UI item and sprite, written from what the lobby scripts call.
// Not the toolkit's own code.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event System.Action OnClick;

    /// <summary>
    /// A player's click; a hidden item takes none.
    /// </summary>
    public void Click()
    {
        if(gameObject.activeSelf && OnClick != null)
        {
            OnClick();
        }
    }
}

public class tk2dSprite : MonoBehaviour
{
    /// <summary>
    /// The name of the sprite shown; art is not part of this build.
    /// </summary>
    public string SpriteName { get; private set; }

    public void SetSprite(string name)
    {
        SpriteName = name;
    }
}
