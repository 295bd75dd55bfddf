using UnityEngine;

namespace Tyrant.Utils
{
    /// <summary>
    /// Screen and world position helpers for the 2D camera, where one world unit is one pixel
    /// and y grows upward.
    /// </summary>
    public static class ScreenUtil
    {
        public enum TScreenZone { UpperLeft, UpperRight, LowerLeft, LowerRight }

        /// <summary>
        /// Snaps a position to whole pixels, e.g. (10.4, -3.6, 0) gives (10, -4, 0).
        /// </summary>
        public static Vector3 ToWholeVector(this Vector3 v)
        {
            return new Vector3(Mathf.FloorToInt(v.x + 0.5f), Mathf.FloorToInt(v.y + 0.5f), Mathf.FloorToInt(v.z + 0.5f));
        }

        /// <summary>
        /// The world point under a screen point, on the main camera's plane.
        /// </summary>
        public static Vector3 ToWorldPos(this Vector2 screenPos)
        {
            return Camera.main.ScreenPointToRay(screenPos).origin;
        }

        /// <summary>
        /// Returns the card nearest the camera (lowest z) under the point. With a container, it
        /// returns null unless the same ray also hits the container's own collider. The two flags
        /// the callers pass take no part in the pick.
        /// </summary>
        public static UICard PickCard(GameObject container, Vector2 screenPos, bool a = false, bool b = false)
        {
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(screenPos), Mathf.Infinity);
            UICard card = null;
            bool isInside = container == null;
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject == container)
                {
                    isInside = true;
                }
                UICard uc = hit.collider.GetComponent<UICard>();
                if (uc && (card == null || card.transform.position.z > uc.transform.position.z))
                {
                    card = uc;
                }
            }
            return isInside ? card : null;
        }

        public static bool IsOverContainer(GameObject container, Vector2 screenPos)
        {
            foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screenPos), Mathf.Infinity))
            {
                if (hit.collider.gameObject == container)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The screen quarter a world position lies in; the centre line counts as upper and left.
        /// </summary>
        public static TScreenZone ToZone(Vector3 pos, float screenW, float screenH)
        {
            bool lower = pos.y < screenH / 2;
            bool right = pos.x > screenW / 2;
            if (lower)
                return right ? TScreenZone.LowerRight : TScreenZone.LowerLeft;
            return right ? TScreenZone.UpperRight : TScreenZone.UpperLeft;
        }
    }
}
