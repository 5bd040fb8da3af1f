/*
 * Declares an internal class with only an empty constructor and no state.
 */
using SmartPlatform.Compiler;


namespace SmartPlatform.Compiler.UltraCode
{
    class UltraString
    {
        public UltraString()
        {
             
        }    
    }
}
