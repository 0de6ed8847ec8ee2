/*
 * Flips a mesh's emission map and/or base map through arrays of textures, one frame per tick of a
 * timer. Start caches the renderer's material and shows frame 0, and Update then drains the timer
 * and advances both enabled arrays together whenever it runs out.
 */
using UnityEngine;

public class script_animatedTexture : MonoBehaviour {
    [Header("Base Information")]
    private GameObject thisObject;
    private Material baseMaterial;
    public bool emmisionAnimated;
    public bool textureAnimated;

    public float animationSpeed;

    [Header("Sprites")]
    public Texture[] emmisionSprites;
    public Texture[] textureSprites;

    private float animationTimeMax;
    private float animationTime;

    private int currentFrame_emmision;
    private int currentFrame_texture;

    void Start() {
        animationTimeMax = 1.0f;
        animationTime = animationTimeMax;

        currentFrame_emmision = 0;
        currentFrame_texture = 0;

        thisObject = gameObject;
        // Reading .material gives this renderer its own instance, so the texture swaps affect only
        // this object.
        baseMaterial = thisObject.GetComponent<MeshRenderer>().material;

        if (emmisionAnimated) {
            // Each enabled array needs at least one texture, or indexing frame 0 fails.
            baseMaterial.SetTexture("_EmissionMap", emmisionSprites[0]);
        }
        if (textureAnimated) {
            baseMaterial.SetTexture("_BaseMap", textureSprites[0]);
        }
    }

    void Update() {
        // A negative speed would make the timer grow and never switch frames, so it is clamped to
        // zero, which freezes the animation.
        if (animationSpeed < 0) {
            animationSpeed = 0;
        }

        // The timer spans 1.0, so a speed of 4 gives a frame every 0.25 seconds.
        animationTime -= Time.deltaTime * animationSpeed;
        if (animationTime <= 0) {
            // Resetting to full discards any overshoot, so at most one frame advances per Update.
            animationTime = animationTimeMax;
            if (emmisionAnimated) {
                updateEmmisionMap();
            }
            if (textureAnimated) {
                updateTextureMap();
            }
        }
    }

    void updateEmmisionMap() {
        currentFrame_emmision++;
        // Wraps around, e.g. three textures play as 0, 1, 2, 0.
        if (currentFrame_emmision >= emmisionSprites.Length) {
            currentFrame_emmision = 0;
        }
        baseMaterial.SetTexture("_EmissionMap", emmisionSprites[currentFrame_emmision]);
    }

    void updateTextureMap() {
        currentFrame_texture++;
        if (currentFrame_texture >= textureSprites.Length) {
            currentFrame_texture = 0;
        }
        baseMaterial.SetTexture("_BaseMap", textureSprites[currentFrame_texture]);
    }
}
