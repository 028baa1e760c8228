/*
 * Namespace of the Android head's platform helpers (the DependencyService implementations).
 */
namespace Evdelia.Droid.Helpers
{
}
