
#if Backend
using SmartPlatform.Programs;
#endif

public static class ApplicationDefault {
  public static ApplicationBegin DefaultBegin(int LanguageId) {
    return new ApplicationBegin(LanguageId) {
      BeginName = Application.ApplicationName,
      BeginTitle = "[Title]",
      BeginDescription = "[Description]",
      BeginKeywords = "[Keywords]",
      IsViewPortTag = false,
      IsCompatibleEdge = true,
      IsBaseTag = false,
      IsCanonicalTag = false,
      IsShortLinkTag = false,
      IsKeywordTag = false,
      IsLanguageTag = false,
      IsRssTag = false,
      IsCompatibleHTML5 = true,
      IsSearchTag = false,
      IsShowOtherLanguage = false,
      IsOpenGraphTag = false,
      IsTwitterTag = false
    };
  }
}
