/*
 * Shows and hides map effects by camera tilt, and spins objects. VisualEffectsController picks its
 * effect objects in Start from quality lists filled in the inspector. It pairs each effect by list
 * position with a fixed range of angles. Update then toggles each effect, and map_light, whenever
 * the stored angle differs from MapController.angle. Awake must run first, since it sets the
 * static instance and the quality flag that Start and CameraAngleUpdate rely on. SM_rotateThis
 * turns its transform at set speeds every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SM_rotateThis : MonoBehaviour {
    /// <summary>
    /// Speeds are degrees per second around each local axis; 90 on X gives a quarter turn each
    /// second.
    /// </summary>
    public float rotationSpeedX = 90;
    public float rotationSpeedY;
    public float rotationSpeedZ;
    Vector3 rotationVector;

    void Awake() {
        rotationVector = new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
    }
	void Update () {
        // Scaling by Time.deltaTime keeps the turn rate independent of frame rate, and building
        // the vector each frame picks up speeds changed at runtime.
        transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
	}
}
public class VisualEffectsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last controller created; CameraAngleUpdate writes through it, so a
    /// controller must exist before it is called.
    /// </summary>
    public static VisualEffectsController instance = null;
    public List<GameObject> visual_effects = new List<GameObject>(0);
    /// <summary>
    /// Each entry is a {min, max} camera angle, and the entry at index i governs visual_effects[i],
    /// so this list must be at least as long as visual_effects before Update runs.
    /// </summary>
    protected List<float[]> particles_angle = new List<float[]>(0);
    protected GameObject[] map_segment;
    public Camera map_camera;
    public GameObject map_light;
    /// <summary>
    /// Static, so all controllers share it; true only when shader quality is not Low and the device
    /// supports image effects, render textures and the depth format.
    /// </summary>
    public static bool is_depth_texture;
    protected float angle;
    protected float startAnimationAngle;

    public List<GameObject> high_quality_segment = new List<GameObject>(0);
    public List<GameObject> middle_quality_segment = new List<GameObject>(0);
    public List<GameObject> low_quality_segment = new List<GameObject>(0);
    
    /// <summary>
    /// Overwritten in Awake from the shader quality level, and Start picks its branch from it.
    /// </summary>
    private bool isLowQuality = true;

    private void Awake()
    {
        instance = this;

        isLowQuality = QualityManager.GetShaderQualityLevel() == QualityManager.QualityLevels.Low;
        if (isLowQuality || !SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
        {
            is_depth_texture = false;
        }
        else
        {
            is_depth_texture = true;
            // OR-ing adds depth rendering to the camera's existing texture modes instead of
            // replacing them.
            if (map_camera != null)
                instance.map_camera.GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        }
    }
    void Start()
    {
        // Start does nothing unless all three lists exist and have equal counts, leaving
        // particles_angle empty; VisualEffectCollector also needs equal counts to index the water
        // and lava lists by the general list's index.
        if (high_quality_segment != null && middle_quality_segment != null && low_quality_segment != null)
            if ((high_quality_segment.Count == middle_quality_segment.Count) && (middle_quality_segment.Count == low_quality_segment.Count))
            {
                if (!isLowQuality && is_depth_texture)
                {
                    // Nineteen ranges for this path, one per slot of the collected effects list,
                    // in the same order.
                    particles_angle.Add(new float[] { -0.5f, 2.0f});
                    particles_angle.Add(new float[] { 0.0f, 8.8f});
                    particles_angle.Add(new float[] { 0.0f, 8.8f});
                    particles_angle.Add(new float[] { 0.0f, 8.8f});
                    particles_angle.Add(new float[] { 20.05f, 23.23f});
                    particles_angle.Add(new float[] { 20.06f, 25.33f});
                    particles_angle.Add(new float[] { 22.87f, 25.63f});
                    particles_angle.Add(new float[] { 23.8f, 27.59f});
                    particles_angle.Add(new float[] { 25.58f, 28.0f});
                    particles_angle.Add(new float[] { 28.3f, 30.5f});
                    particles_angle.Add(new float[] { 30.44f, 32.82f});
                    particles_angle.Add(new float[] { 34.0f, 38.5f});
                    particles_angle.Add(new float[] { 34.0f, 38.5f});
                    particles_angle.Add(new float[] { 33f, 50.0f});
                    particles_angle.Add(new float[] { 36f, 50.0f});
                    particles_angle.Add(new float[] { 28.3f, 50.0f});
                    particles_angle.Add(new float[] { 30.44f, 50.0f});
                    particles_angle.Add(new float[] { 39.7f, 44.4f});
                    particles_angle.Add(new float[] { 41.7f, 47.0f});

                    // Replaces any list assigned in the inspector with objects drawn per slot from
                    // the general, water and lava quality levels.
                    visual_effects = VisualEffectCollector();

                    // Particle caps: 40 per cloud system, 400 for each cloud's first birth
                    // sub-emitter, 200 per magma bubble system.
                    int particles_amount = 40, particles_amount_sub_emitters = 400, particles_bobles = 200;
                    List<GameObject> clouds_segment = visual_effects.FindAll(obj => obj.name.Contains("clouds_particles"));
                    if (clouds_segment != null)
                    {
                        for (int i = 0; i < clouds_segment.Count; i++)
                        {
                            ParticleSystem particles_system = clouds_segment[i].GetComponent<ParticleSystem>();
                            if (particles_system != null)
                            {
                                particles_system.maxParticles = particles_amount;
                                // birth0 is the first sub-emitter spawned on particle birth; its
                                // material is shared, so queue 2999, one below the Transparent
                                // queue at 3000, applies to every renderer using it.
                                ParticleSystem particles_system_sub_emitters = particles_system.subEmitters.birth0;
                                particles_system_sub_emitters.maxParticles = particles_amount_sub_emitters;
                                particles_system_sub_emitters.GetComponent<Renderer>().sharedMaterial.renderQueue = 3000 - 1;
                            }
                        }
                    }

                    // Effects are matched by name substring, so an effect renamed without this
                    // text loses its cap.
                    List<GameObject> magma_bubbles = visual_effects.FindAll(obj => obj.name.Contains("magma_bubbles_particles"));
                    if (magma_bubbles != null)
                    {
                        for (int j = 0; j < magma_bubbles.Count; j++)
                        {
                            ParticleSystem particles_system = magma_bubbles[j].GetComponent<ParticleSystem>();
                            particles_system.maxParticles = particles_bobles;
                        }
                    }
                }
                else if ((isLowQuality || !is_depth_texture))
                {
                    // Seventeen ranges; the last four end at 50 degrees, so those effects stay on
                    // at steep tilts.
                    particles_angle.Add(new float[] { -0.5f, 2.0f });
                    particles_angle.Add(new float[] { 0.0f, 8.8f });
                    particles_angle.Add(new float[] { 0.0f, 8.8f });
                    particles_angle.Add(new float[] { 0.0f, 8.8f });
                    particles_angle.Add(new float[] { 20.05f, 23.23f });
                    particles_angle.Add(new float[] { 20.06f, 25.33f });
                    particles_angle.Add(new float[] { 22.87f, 25.63f });
                    particles_angle.Add(new float[] { 23.8f, 27.59f });
                    particles_angle.Add(new float[] { 25.58f, 28.0f });
                    particles_angle.Add(new float[] { 28.3f, 30.5f });
                    particles_angle.Add(new float[] { 30.44f, 32.82f });
                    particles_angle.Add(new float[] { 34.0f, 38.5f });
                    particles_angle.Add(new float[] { 34.0f, 38.5f });
                    particles_angle.Add(new float[] { 28.3f, 50.0f });
                    particles_angle.Add(new float[] { 30.44f, 50.0f});
                    particles_angle.Add(new float[] { 28.3f, 50.0f });
                    particles_angle.Add(new float[] { 30.44f, 50.0f });

                    // Takes low_quality_segment directly and skips null entries, which moves later
                    // effects to earlier indices and so onto earlier angle ranges.
                    for (int i = 0; i < low_quality_segment.Count; i++)
                    {
                        if (low_quality_segment[i] != null) {
                            visual_effects.Add(low_quality_segment[i]);
                        }
                    }
                    Debug.Log("particles_angle: " + particles_angle.Count + " visual_effects: " + visual_effects.Count);
                }

                // Only effects that start inactive are switched on and given queue 2999; active
                // ones keep their material settings, and Update may later turn any of them off by
                // angle.
                for (int i = 0; i < visual_effects.Count; i++)
                {
                    if (visual_effects[i] != null && !visual_effects[i].activeSelf)
                    {
                        visual_effects[i].SetActive(true);
                        if (visual_effects[i].GetComponent<Renderer>().sharedMaterial != null)
                        {
                            visual_effects[i].GetComponent<Renderer>().sharedMaterial.renderQueue = 3000 - 1;
                        }
                    }
                }
            }
    }
    /// <summary>
    /// Select quality of visual effect from Editor
    /// </summary>
    /// <param name="qulity_level">Qulity level.</param>
    public List<GameObject> SelectQualitySegment(QualityManager.QualityLevels qulity_level)
    {
        // Stays empty for any level other than High, Middle or Low.
        List<GameObject> effect_list = new List<GameObject>(0);
        if (qulity_level == QualityManager.QualityLevels.High)
        {
            // Returns the inspector list itself, not a copy, so a caller that changes it changes
            // the controller's list.
            effect_list = high_quality_segment;
        }
        else if (qulity_level == QualityManager.QualityLevels.Middle)
        {
            effect_list = middle_quality_segment;
        }
        else if (qulity_level == QualityManager.QualityLevels.Low)
        {
            effect_list = low_quality_segment;
        }
        return effect_list;
    }

  
    /// <summary>
    /// Collector - selects visual effects from diffetent types of visual effects by different levels of quality
    /// </summary>
    /// <returns>The collector.</returns>
    public List<GameObject> VisualEffectCollector() {
        List<GameObject> general_segment, water_segment, lava_segment;
        List<GameObject> visual_effects = new List<GameObject>(0);
        general_segment = SelectQualitySegment(QualityManager.GetGlobalVisualEffectsQuality());
        water_segment = SelectQualitySegment(QualityManager.GetWaterQuality());
        lava_segment = SelectQualitySegment(QualityManager.GetLavaQuality());

        // Loops over the general list's count and indexes the water and lava lists with the same
        // i, so they must be at least that long.
        for (int i = 0; i < general_segment.Count; i++)
        {
            if (water_segment[i] != null)
            {
                if (water_segment[i].name.Contains("water") || water_segment[i].name.Contains("sea"))
                {
                    visual_effects.Add(water_segment[i]);
                }
            }
            if (lava_segment[i] != null)
                if (lava_segment[i].name.Contains("lava"))
                {
                    visual_effects.Add(lava_segment[i]);
                }
            if (general_segment[i] != null)
                if ((!general_segment[i].name.Contains("water")) && (!general_segment[i].name.Contains("sea")) && (!general_segment[i].name.Contains("lava")))
                {
                    visual_effects.Add(general_segment[i]);
                }
        }


        return visual_effects;
    }

    /// <summary>
    /// Storing a value unlike MapController.angle makes the next Update test every effect against
    /// that value.
    /// </summary>
    public static void CameraAngleUpdate(float camera_angle)
    {
        instance.angle = camera_angle;
    }

    private void UpdateVisisibleVisualEfffects()
    {
        // Runs only when the stored angle differs from MapController.angle; effects and map_light
        // are tested against the stored angle, which is then synced to MapController.angle.
        if (angle != MapController.angle)
        {
            // When water quality is not High, map_light is on below 20.06 or above 28 degrees and
            // off from 20.06 to 28 inclusive; at High it is left as it is.
            if (QualityManager.GetWaterQuality() != QualityManager.QualityLevels.High)
                if (angle < 20.06f || angle > 28f)
                {
                    map_light.SetActive(true);
                }
                else if (angle > 20.06f || angle < 28f)
                {
                    map_light.SetActive(false);
                }

            for (int i = 0; i < visual_effects.Count && i < particles_angle.Count; i++)
            {
                // Example: with range {20.05, 23.23}, an angle of 21 turns the effect on and 25
                // turns it off; an angle exactly on a bound meets neither test and leaves the
                // effect as it was.
                if (particles_angle[i][0] < angle && particles_angle[i][1] > angle)
                {
                    if (this.visual_effects[i] != null)
                    {
                        this.visual_effects[i].SetActive(true);
                    }
                }
                else if (particles_angle[i][0] > angle || particles_angle[i][1] < angle)
                {
                    if (this.visual_effects[i] != null)
                    {
                        this.visual_effects[i].SetActive(false);
                    }
                }
            }

            angle = MapController.angle;
        }
    }

    void Update()
    {
        UpdateVisisibleVisualEfffects();
    }
}
