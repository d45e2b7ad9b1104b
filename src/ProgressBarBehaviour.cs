/*
 * The direction in which a ProgressBar's fill grows as its value rises from 0 to 1.
 */
public enum ProgressBarBehaviour
{
   LeftToRight,
   RightToLeft,
   BottomToTop,
   TopToBottom
}
