/*
 * Stand-in for the game's own classes that the plugin reads or patches: the tactical and broadcast
 * camera behaviours, the camera director and its modes, the stadium builder, the translation
 * manager, the ball and the player names; and one stand-in match that the example and the tests
 * build the same way. Patch targets are kept out of inlining so that Harmony can reach them.
 */
using System.Runtime.CompilerServices;
using FM.Graphics.StadiumBuilder;
using FM.Match.Camera;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SI.Translation
{
    public static class TranslationManager
    {
        public static string CurrentLanguage { get; set; } = "en-GB";
    }
}

namespace FM.Graphics.StadiumBuilder
{
    public sealed class StadiumBuilder : MonoBehaviour
    {
        public int StadiumID;
    }
}

namespace FM.Match.Camera
{
    public sealed class TacticalCameraBehaviour : MonoBehaviour
    {
    }

    // The sideline cameraman of the broadcast view: how far it wanders, and its rotation composer.
    public sealed class DynamicSidelineCameraBehaviour : MonoBehaviour
    {
        public float m_xVariation;
        public float m_zBaseVariation;
        public Vector2 m_zVariationValues;
        public CinemachineRotationComposer m_rotationComposer;
    }

    public enum MatchCameraMode
    {
        Tactical,
        Broadcast,
    }

    public sealed class MatchCameraDirector : MonoBehaviour
    {
        public CinemachineBrain m_brain;
        public CinemachineVirtualCameraBase m_tacticalCamera;
        public CinemachineVirtualCameraBase m_broadcastCamera;

        public MatchCameraMode Mode { get; private set; }

        // The user picks a camera in the match menu.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartMode(MatchCameraMode mode)
        {
            Mode = mode;
            Cut(false);
        }

        // The cut at each new phase of play, inside a play (lance) or outside it.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cut(bool lance)
        {
            m_brain.ActiveVirtualCamera = Mode == MatchCameraMode.Broadcast ? m_broadcastCamera : m_tacticalCamera;
        }

        // The name that the match menu shows.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ModeName(MatchCameraMode mode) => mode == MatchCameraMode.Broadcast ? "Broadcast" : "Tactical";
    }
}

namespace FM.Match
{
    public sealed class MatchBall : MonoBehaviour
    {
        private const float Diameter = 0.22f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LateUpdate() => transform.localScale = new Vector3(Diameter, Diameter, Diameter);
    }

    public sealed class PlayerNameBillboards : MonoBehaviour
    {
        public UnityEngine.Camera m_camera;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LateUpdate() => transform.rotation = m_camera.transform.rotation;
    }

    public sealed class StandInMatch
    {
        public UnityEngine.Camera MainCamera;
        public CinemachineVirtualCameraBase Tactical;
        public CinemachineVirtualCameraBase Broadcast;
        public CinemachineVirtualCameraBase Replay;
        public DynamicSidelineCameraBehaviour Sideline;
        public CinemachineRotationComposer Composer;
        public StadiumBuilder Stadium;
        public MatchBall Ball;
        public PlayerNameBillboards Names;
        public MatchCameraDirector Director;

        // The brain is created before the ball and the names, so its LateUpdate runs first.
        public static StandInMatch Build(int stadiumId)
        {
            var m = new StandInMatch();
            var main = new GameObject("Main Camera");
            m.MainCamera = main.AddComponent<UnityEngine.Camera>();
            var brain = main.AddComponent<CinemachineBrain>();
            m.Tactical = VirtualCamera("Tactical Camera", new Vector3(0f, 30f, -40f), 35f, 0f, 60f);
            m.Tactical.gameObject.AddComponent<TacticalCameraBehaviour>();
            m.Broadcast = VirtualCamera("Broadcast Camera", new Vector3(0f, 12f, -60f), 10f, 0f, 30f);
            m.Composer = m.Broadcast.gameObject.AddComponent<CinemachineRotationComposer>();
            m.Composer.Damping = new Vector2(0.5f, 0.8f);
            m.Sideline = m.Broadcast.gameObject.AddComponent<DynamicSidelineCameraBehaviour>();
            m.Sideline.m_xVariation = 4f;
            m.Sideline.m_zBaseVariation = 2f;
            m.Sideline.m_zVariationValues = new Vector2(1.5f, 3f);
            m.Sideline.m_rotationComposer = m.Composer;
            m.Replay = VirtualCamera("Replay Camera", new Vector3(20f, 3f, 10f), 5f, -60f, 45f);
            m.Stadium = NewStadium(stadiumId);
            m.Ball = new GameObject("Ball").AddComponent<MatchBall>();
            m.Names = new GameObject("Player Names").AddComponent<PlayerNameBillboards>();
            m.Names.m_camera = m.MainCamera;
            m.Director = new GameObject("Camera Director").AddComponent<MatchCameraDirector>();
            m.Director.m_brain = brain;
            m.Director.m_tacticalCamera = m.Tactical;
            m.Director.m_broadcastCamera = m.Broadcast;
            m.Director.StartMode(MatchCameraMode.Tactical);
            return m;
        }

        // The game cuts to its replay camera.
        public void CutToReplay() => Director.m_brain.ActiveVirtualCamera = Replay;

        // A new stadium scene: one loading frame without a match camera, then the match restarts
        // in the mode it had.
        public void LoadStadium(int id)
        {
            Director.m_brain.ActiveVirtualCamera = null;
            Object.Destroy(Stadium.gameObject);
            Stadium = NewStadium(id);
            SceneManager.LoadScene("Stadium" + id);
            EngineLoop.RunFrame();
            Director.StartMode(Director.Mode);
        }

        private static StadiumBuilder NewStadium(int id)
        {
            var stadium = new GameObject("Stadium").AddComponent<StadiumBuilder>();
            stadium.StadiumID = id;
            return stadium;
        }

        // Pitch down about the side axis, then heading about the vertical, in degrees.
        private static CinemachineVirtualCameraBase VirtualCamera(string name, Vector3 position, float pitch, float heading, float fov)
        {
            var vcam = new GameObject(name).AddComponent<CinemachineVirtualCameraBase>();
            vcam.transform.position = position;
            vcam.transform.rotation = Quaternion.AngleAxis(heading, new Vector3(0f, 1f, 0f))
                * Quaternion.AngleAxis(pitch, new Vector3(1f, 0f, 0f));
            vcam.FieldOfView = fov;
            return vcam;
        }
    }
}
