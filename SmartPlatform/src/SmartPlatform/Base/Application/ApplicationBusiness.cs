/*
 * Keeps a private static list of Business entries, created as a DisposeList.
 */
using System.Collections.Generic;

namespace SmartPlatform.Base.Application
{
    static class ApplicationBusiness
    {
        private static List<Business> Items = new DisposeList<Business>();
    }
}
