#if !SmartCoreOnly
#endif

#if SmartPlatform
using SmartPlatform.Models;
#endif

#if Backend
using SmartPlatform.Communicator.HttpApi;
#endif

public static class ApplicationBusiness {
  static DisposableList<Business> Items = new DisposableList<Business>();
}
