/*
 * Turns off shadow casting and receiving on a character's renderers and strips its Animators, then
 * removes itself, and it does this in the editor as well.
 */
using UnityEngine;

/// <summary>
/// 这个作用是把人物的阴影去掉，并移除其上的 Animator。
/// 
/// 该脚本应该用在游戏对象上挂载该动画脚本的根对象。
/// </summary>

[ExecuteInEditMode()]
public class RemCastShadow : MonoBehaviour
{
    void Update()
    {
        // The script is disabled first so it acts once, then destroyed after the whole hierarchy
        // is processed.
        enabled = false;
        removeCastShadow(transform);
        DestroyImmediate(this, false);     
    }

    public static void removeCastShadow(Transform trans)
    {
        Renderer render = trans.GetComponent<Renderer>();
        if (render != null)
        {
            render.castShadows = false;
            render.receiveShadows = false;
        }

        DestroyImmediate(trans.GetComponent<Animator>(), false);

        // Walks the children from last to first and recurses into each, so descendants at every
        // depth are handled.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            render = trans.GetChild(i).GetComponent<Renderer>();
            if (render != null)
            {
                render.castShadows = false;
                render.receiveShadows = false;
            }

            DestroyImmediate(trans.GetChild(i).GetComponent<Animator>(), false);
            removeCastShadow(trans.GetChild(i));
        }
    }
}
