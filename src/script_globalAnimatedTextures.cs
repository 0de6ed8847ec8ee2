/*
 * Cycles the emission texture of each listed material through its frames on a timer. Start gives
 * every entry a one-second period, and Update drains that period by frame time scaled by the
 * entry's speed, stepping to the next frame and refilling the timer when it reaches zero.
 */
using UnityEngine;

public class script_globalAnimatedTextures : MonoBehaviour
{

    [SerializeField] private materialToAnimate[] materialList;

    private void Start()
    {
        for (int i = 0; i < materialList.Length; i++)
        {
            // With the maximum fixed at 1, animationSpeed is in effect frames per second: a speed
            // of 4 drains the timer in 0.25 seconds, and a speed of 0 never advances.
            materialList[i].animationTimeMax = 1f;
            materialList[i].animationTime = materialList[i].animationTimeMax;
        }
    }

    private void Update()
    {
        for (int i = 0; i < materialList.Length; i++)
        {
            materialList[i].animationTime -= Time.deltaTime * materialList[i].animationSpeed;
            if(materialList[i].animationTime <= 0f)
            {
                // The frame index is incremented before the texture is set, so the first frame
                // shown after start is index 1, and each entry needs at least one frame.
                materialList[i].animationCurrentFrame++;
                if (materialList[i].animationCurrentFrame >= materialList[i].emmisionFrames.Length)
                {
                    materialList[i].animationCurrentFrame = 0;
                }
                // The texture is set on the Material itself, so every renderer sharing that
                // material changes together.
                materialList[i].material.SetTexture("_EmissionMap", materialList[i].emmisionFrames[materialList[i].animationCurrentFrame]);
                materialList[i].animationTime = materialList[i].animationTimeMax;
            }
        }
    }


    [System.Serializable]
    private class materialToAnimate
    {
        public Material material;
        public Texture[] emmisionFrames;
        public float animationSpeed;
        [HideInInspector] public float animationTime;
        [HideInInspector] public float animationTimeMax;
        [HideInInspector] public int animationCurrentFrame;

    }
}
