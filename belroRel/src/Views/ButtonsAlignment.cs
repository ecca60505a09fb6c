/*
 * Alignment enum whose None is explicitly zero, so a default value means None.
 */
namespace belroRel.Views
{
  public enum ButtonsAlignment
  {
    None = 0,
    Horizontal,
    Vertical,
  }
}
