using SmartFrameware;

namespace SmartPlatform
{
}
