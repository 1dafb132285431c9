/*
 * Declares interfaces that expose a skeleton, an animation state or a skeleton data asset. The
 * animation interface adds LateUpdate and three bone-update events, all of one delegate type that
 * receives an ISkeletonAnimation.
 */
namespace Spine.Unity {
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate();

		Skeleton Skeleton { get; }
	}

	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
