/*
 * Holds a key and an issuer as settable strings; disposing only marks the instance disposed before
 * handing off to the base class.
 */
using System;

namespace TaldeVio.SmartPlatform.Classes
{
    public class JwtOptions : Disposable
    {
        public String key { get; set; }
        public String issuer { get; set; }

        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
