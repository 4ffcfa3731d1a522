/*
 * Tells the remote loader which implementation to load by returning the fixed class name
 * "CanvasFacebook".
 */
namespace Facebook
{
    using UnityEngine;

    /// <summary>
    /// Internal use only.
    /// </summary>
    public class CanvasFacebookLoader: FB.RemoteFacebookLoader
    {
        protected override string className
        {
            get { return "CanvasFacebook"; }
        }
    }
}
