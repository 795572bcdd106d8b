// The engine's plain stand-in: cameras, canvases, renderers, colliders and rigidbodies as plain state holders (nothing drawn or simulated).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    [System.Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { foreach (Camera c in FindObjectsOfType<Camera>()) if (c.gameObject.tag == "MainCamera") return c; return null; } }
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Render is empty and WorldToScreenPoint returns the point unchanged, where Unity draws
        /// the view and projects the point through the camera.
        /// </summary>
        public void Render() { }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the point is mapped by the inverse transform alone, where
            // Unity casts a ray through the camera onto the rect's plane.
            localPoint = rect == null ? Vector2.zero : (Vector2)rect.InverseTransformPoint(screenPoint);
            return rect != null;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public void SetColor(Color c) { m_Color = c; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float a) { m_Color.a = a; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = { new Material(null) };
        public bool enabled = true, useLightProbes;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// material and sharedMaterial give the same object here, where Unity makes a copy for this
        /// renderer the first time material is read.
        /// </summary>
        public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }
    public sealed class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public static class Physics
    {
        /// <summary>
        /// Does nothing here, where Unity stops collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// An unknown name is added as a new layer while fewer than 32 exist, where Unity returns
        /// -1 for it.
        /// </summary>
        public static int NameToLayer(string n) { int i = s_Names.IndexOf(n); if (i < 0 && !string.IsNullOrEmpty(n) && s_Names.Count < 32) { s_Names.Add(n); i = s_Names.Count - 1; } return i; }
    }
}
