/*
 * Shows either an atlas sprite or a standalone texture through two child components, keeping at
 * most one visible. Awake hides both, so nothing shows until SetSprite or the Texture setter
 * activates its own child and hides the other.
 */
using UnityEngine;

public class SpriteOrTextureController : MonoBehaviour {

    private UISprite   sprite;
    private UITexture  texture;

    public UnityEngine.Texture Texture {
        get {
            // This still returns the last assigned texture while the sprite is showing; it is null
            // only when no texture child was found.
            return texture != null ? texture.mainTexture : null;
        }
        set {
            SetTexture(value);
        }
    }

    private void Awake() {

        // Children that are inactive when Awake runs are not found, which leaves the field null.
        sprite  = GetComponentInChildren<UISprite>();
        texture = GetComponentInChildren<UITexture>();

        if (sprite != null) {
            sprite.gameObject.SetActive(false);
        }

        if (texture != null) {
            texture.gameObject.SetActive(false);
        }
    }

    public void SetSprite(string spriteName, UIAtlas atlas) {

        if (sprite != null) {
            sprite.gameObject.SetActive(true);

            sprite.atlas      = atlas;
            sprite.spriteName = spriteName;
        }

        if (texture != null) {
            texture.gameObject.SetActive(false);
        }
    }

    private void SetTexture(UnityEngine.Texture newTexture) {

        // Without a texture child, this only hides the sprite, and nothing is shown.
        if (sprite != null) {
            sprite.gameObject.SetActive(false);
        }

        if (texture != null) {
            texture.gameObject.SetActive(true);

            texture.mainTexture = newTexture;
        }
    }

}
