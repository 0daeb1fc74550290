/*
 * Scrolls the material's main texture downward by 0.08 every frame.
 */
using UnityEngine;

public class parolox : MonoBehaviour
{
    private Vector2 savedOffset;
    public new Renderer renderer;
    float y;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        y -= 0.08f;
        var offset = new Vector2(savedOffset.x, y);
        // sharedMaterial changes the material asset itself, so every renderer using it scrolls.
        renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
