/*
 * Empty internal class with only a parameterless constructor.
 */
namespace SmartPlatform.Infrastructure.Default
{

	internal class BaseDefaults
	{

		#region Default Constructor

		public BaseDefaults()
		{
		}  //BaseDefaults

		#endregion

	} //BaseDefaults

}
