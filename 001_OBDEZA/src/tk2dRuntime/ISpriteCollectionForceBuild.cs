/*
 * Lets an object report whether it uses a given sprite collection and be forced to build.
 */
using tk2dRuntime;

namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
