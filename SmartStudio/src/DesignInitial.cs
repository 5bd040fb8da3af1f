/// <summary>
/// Constructs one instance of each design class so that their constructors register their types and
/// Draw callbacks in DesignObjects, the shared registry. Only the Page and Advance classes receive
/// the user and run options. It must run before DesignObjects.Draw handles these types, because
/// Draw returns a SystemError result for an unregistered type.
/// </summary>
internal static class DesignInitial
{
    public static void Initial(AdvUser User, RunOption RunOption)
    {
        DesignObjectGraphic _iGraphic = new DesignObjectGraphic();
        DesignObjectMedia _iMedia = new DesignObjectMedia();
        DesignObjectSend _iSend = new DesignObjectSend();
        DesignObjectTransfer _iTransfer = new DesignObjectTransfer();
        DesignObjectFilter _iFilter = new DesignObjectFilter();
        DesignObjectForm _iForm = new DesignObjectForm();
        DesignObjectProfile _iProfile = new DesignObjectProfile();
        DesignObjectList _iList = new DesignObjectList();
        DesignObjectPage _iPage = new DesignObjectPage(User, RunOption);
        DesignObjectAdvance _iAdvance = new DesignObjectAdvance(User, RunOption);

        DesignAppPage _iAppPage = new DesignAppPage();
        DesignAppList _iAppList = new DesignAppList();
    }
}
