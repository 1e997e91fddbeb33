/*
 * A debug screen for previewing the current character's animations. It selects a clip through the
 * DebugAnim animator parameter and uses on-screen sliders for position, playback speed and camera
 * field of view. At speed 0 the slider scrubs the pose, and otherwise the clip loops. PlaySequence
 * fires a trigger and turns off the preview cross-fades. Enabling the screen turns on 4x
 * anti-aliasing and hides the FPS counter, and disabling it puts those back and returns the
 * character to idle.
 */
using UnityEngine;
using WelteTix;

[RRAttribute.Dontsobfus]
public class DebugCharacterAnimScreen : ScreenBase
{
    AnimatorWrapper animator;

    /// <summary>
    /// When set, CrossFade does nothing, so the sequence trigger is not overridden by the preview
    /// state. OnEnable clears it.
    /// </summary>
    public bool Sequence;

    GameObject fpsCounter;
    int currentAnim = 0;
    float animationPos = 0;

    string DebugAnimPreview = "Base Layer.DebugAnimPreview";
    string DebugAnimSequenceTrigger = "DebugAnimSequenceTrigger";

    public bool showGui = true;

    void OnEnable()
    {
        ModelEventHandler modelEventHandler = GameModule.CurrentCharacter.GetComponent<ModelEventHandler>();
        animator = modelEventHandler.animator;

        if (fpsCounter == null)
            fpsCounter = GameObject.Find("FPSCounter");

        // Turn on anti-aliasing for better edges
        QualitySettings.antiAliasing = 4;

        NGUITools.SetActive(fpsCounter, false);

        Sequence = false;

        CrossFade(0, -1, 0);
    }

    void CrossFade(float transitionDuration, int layer, float normalisedTime)
    {
        // Every preview cross-fade goes through this check, so none runs while a sequence plays.
        if (!Sequence)
            animator.CrossFade(DebugAnimPreview, transitionDuration, layer, normalisedTime);
    }

    void OnDisable()
    {
        animator.CrossFade("Base Layer.IdleBreath", 0f, -1, 0f);
        // Restores normal speed, since the Speed slider may have left it at 0.
        animator.Speed = 1f;

        // Turn off anti-aliasing for better performance
        QualitySettings.antiAliasing = 0;

        NGUITools.SetActive(fpsCounter, true);
    }

    /// <summary>
    /// Left empty, so the device back button does nothing here. The screen is left through the Exit
    /// button.
    /// </summary>
    protected override void OnBackButtonPressed()
    {
    }

    protected override void Update()
    {
        base.Update();
        // Sent every frame, so the Prev and Next buttons take effect on the next Update.
        animator.SetFloat("DebugAnim", currentAnim);
        if (animator.Speed > 0f)
        {
            animationPos = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Past 1.0 the clip has finished a loop, so the preview restarts from 0.
            if (animationPos > 1.0f)
            {
                animationPos = 0;
                CrossFade(0, -1, animationPos);
            }
        }
        else
        {
            // At speed 0, the preview state is replayed each frame at the slider's position, which
            // scrubs the pose.
            CrossFade(0, -1, animationPos);
        }
    }

    void OnGUI()
    {
        if (showGui)
        {
            GUILayout.BeginVertical();
            // Pushes the controls down so they sit in the bottom 350 pixels of the screen.
            GUILayout.Space(Screen.height - 350);
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Position:");
            animationPos = GUILayout.HorizontalSlider(animationPos, 0.0f, 1.0f, GUILayout.Width(0.75f * Screen.width), GUILayout.Height(50));
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical();
            GUILayout.Space(20);
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Speed:");
            animator.Speed = GUILayout.HorizontalSlider(animator.Speed, 0.0f, 1.0f, GUILayout.Width(0.75f * Screen.width), GUILayout.Height(50));
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical();
            GUILayout.Space(20);
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            GUILayout.Label("CamFOV:");
            ParralaxCameraEffect.camera3DInstance.GetComponent<Camera>().fieldOfView = GUILayout.HorizontalSlider(ParralaxCameraEffect.camera3DInstance.GetComponent<Camera>().fieldOfView, 25, 60, GUILayout.Width(0.75f * Screen.width), GUILayout.Height(50));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Prev is disabled at anim 0, so the buttons never make the index negative.
            GUI.enabled = !(currentAnim == 0);

            if (GUILayout.Button("Prev", GUILayout.Height(50)))
            {
                currentAnim--;
            }


            GUI.enabled = true;
            GUILayout.TextField("Anim " + currentAnim);

            if (GUILayout.Button("Next", GUILayout.Height(50)))
            {
                currentAnim++;
            }

            if (GUILayout.Button("PlaySequence", GUILayout.Height(50)))
            {
                animator.SetTrigger(DebugAnimSequenceTrigger);
                Sequence = true;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical();
            GUILayout.Space(20);
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Hide GUI", GUILayout.Height(50)))
            {
                // Once hidden, the GUI comes back only through OnShowGUI.
                showGui = false;
            }


            GUILayout.Space(50);

            if (GUILayout.Button("Exit", GUILayout.Height(50)))
            {
                ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
            }
            GUILayout.EndHorizontal();
        }
    }

    public void OnShowGUI()
    {
        showGui = true;
    }

}
