/*
 * Stand-in for Cinemachine 3: virtual cameras with their own pose and FOV, a rotation composer
 * with its damping, and a brain that copies its active virtual camera's pose and FOV into its
 * Camera every LateUpdate, as the real brain rewrites the camera every frame.
 */
using System;
using Il2CppInterop.Runtime.InteropTypes;
using UnityEngine;

namespace Unity.Cinemachine
{
    public interface ICinemachineCamera
    {
        IntPtr Pointer { get; }

        T TryCast<T>() where T : Il2CppObjectBase;
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public float FieldOfView = 60f;
    }

    public sealed class CinemachineRotationComposer : MonoBehaviour
    {
        public Vector2 Damping;
    }

    public sealed class CinemachineBrain : MonoBehaviour
    {
        // Set by the game's camera director.
        public ICinemachineCamera ActiveVirtualCamera { get; set; }

        private void LateUpdate()
        {
            var vcam = ActiveVirtualCamera?.TryCast<CinemachineVirtualCameraBase>();
            if (vcam == null) return;
            var camera = GetComponent<Camera>();
            camera.transform.position = vcam.transform.position;
            camera.transform.rotation = vcam.transform.rotation;
            camera.fieldOfView = vcam.FieldOfView;
        }
    }
}
