namespace PenguinPanic
{
    public class GestureType
    {
        public const int Pressed = Gesture.Tap;
        public const int Tap = Gesture.Tap;
        public const int Drag = Gesture.Drag;
        public const int DragEnd = Gesture.DragComplete;
    }
}
