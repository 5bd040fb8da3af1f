
namespace SmartPlatform
{
}
