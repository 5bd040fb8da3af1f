/// <summary>
/// Page area to draw into; Empty takes the value 6.
/// </summary>
public enum DrawPosition
{
    Content = 0,
    Header = 1,
    Footer = 2,
    Main = 3,
    Search = 4,
    Filter = 5,
    Empty
}
