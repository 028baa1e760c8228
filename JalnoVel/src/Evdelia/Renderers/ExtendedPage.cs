/*
 * The page type the platform page renderer is exported for (font scale, toolbar theme). BasePage
 * derives from it, so every app page, SplashPage included, is drawn by that renderer.
 */
using FreshMvvm;

namespace Evdelia.Renderers
{
    public class ExtendedPage : FreshBaseContentPage
    {
    }
}
