/// <summary>
/// DetailList.SaveToJson as RfidUHF calls it: the list's JSON text, written by DetailCompiler
/// (nested details become nested objects or arrays).
/// </summary>
internal static class RfidDetailJson
{
    public static string SaveToJson(this DetailList Detail)
    {
        return DetailCompiler.SaveToJson(Detail);
    }
}
