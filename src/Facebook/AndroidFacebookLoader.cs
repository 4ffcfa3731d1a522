/*
 * Supplies the Android platform implementation to the Facebook loader by fetching an
 * AndroidFacebook component from the component factory.
 */
namespace Facebook
{
    using UnityEngine;

    /// <summary>
    /// Internal use only.
    /// </summary>
    public class AndroidFacebookLoader: FB.CompiledFacebookLoader
    {
        protected override IFacebook fb
        {
            get
            {
                // IfNotExist.AddNew is the factory option for the case where no AndroidFacebook
                // component exists yet.
                return FBComponentFactory.GetComponent<AndroidFacebook>(IfNotExist.AddNew);
            }
        }
    }
}
