/// <summary>
/// Declares a comparison that returns an AdvCompare; ApplicationSettings implements it by name.
/// </summary>
public interface ICompare<T>
{
    AdvCompare Equals(T Other);
}
