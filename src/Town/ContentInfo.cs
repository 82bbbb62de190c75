/*
 * Sealed subclass of the TalsaVio content info, adding only a constructor.
 */
using SagoCoroutine;
using SagoTouch;
using TalsaVio;
using SagoXml;
using UnityEngine;

namespace Town
{
    public sealed class ContentInfo : TalsaVio.Content.ContentInfo
    {
        public ContentInfo() : base() { }
    }
}
