/*
 * Report colour mode; Color is 0, so it is the default.
 */
namespace Smart;

public enum PageColor
{

    Color = 0,
    Black = 1
}
