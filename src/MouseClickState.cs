/*
 * What MouseClickCatcher.Check saw this frame: nothing, a single or a double click of either
 * button.
 */
public enum MouseClickState
{
   None,
   LeftClick,
   RightClick,
   DoubleLeftClick,
   DoubleRightClick
}
