/*
 * A question card: Text reads and writes the text mesh, and setting isMale swaps the avatar
 * between two sprites by name.
 */
using UnityEngine;

public class M2dQuestion : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh tm_text;
    [SerializeField]
    private tk2dSprite spr_avatar;

    public string Text { get { return tm_text.text; } set { tm_text.text = value; } }
    public bool isMale { set { spr_avatar.SetSprite(value ? "avatar_men" : "avatar_girl"); } } 
}
