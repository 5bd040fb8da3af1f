/*
 * Holds an empty constructor and a private static path "/services/worker/".
 */
using System;

namespace SmartPortal.App_Code.Worker
{
    public class Worker
    {
        public Worker()
        {
        }

        private static String BaseUrl = "/services/worker/";

    }
}
