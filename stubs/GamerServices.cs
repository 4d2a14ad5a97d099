// Stand-in for the phone's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have.
// Three files import the namespace and use none of it, so the namespace alone is enough.
namespace Microsoft.Xna.Framework.GamerServices
{
}
