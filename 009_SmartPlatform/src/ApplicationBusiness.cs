using SmartFramework.Models;
#if !SmartCoreOnly
using SmartFramework.Models.Administration;
using SmartFramework.Models.Administration.Objects;
#endif
using SmartFramework.Http;

#if SmartPlatform
using SmartPlatform.Models;
#endif
using SmartPlatform.Programs;

#if Backend
using SmartPlatform.Communicator.HttpApi;
#endif

public static class ApplicationBusiness {
  static DisposableList<Business> Items = new DisposableList<Business>();
}
