/*
 * Declares an internal class whose only member is an empty constructor, so it holds no state.
 */
using SmartPlatform;



namespace SmartPlatform.Compiler.UltraCode.UltraPlatform
{
    class UltraPLatformMedia
    {
        #region Constructor

        public UltraPLatformMedia()
        {
            
                        
        }
        #endregion

    }
}
