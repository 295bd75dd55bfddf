// Stands in for the FingerGestures input plug-in: its static gesture events (screen-space finger
// positions). There is no touch screen here, so nothing raises them but a test.
using UnityEngine;

public class FingerGestures
{
    public enum SwipeDirection { None, Left, Right }

    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event FingerTapEventHandler OnFingerTap;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;
}
