/*
 * Sets up the animator that a foreground object draws with. The shorter overloads fill in defaults
 * and pass everything to the full InitializeAnimator. Objects of the same type share one animator
 * through the TypeAnimators cache, except the three explosion types, which each get their own.
 * Player-unit setup builds the image path from the type and reuses a cached animator when there is
 * one. An object's animator is set only once, because later calls return early while Animator is
 * non-null.
 */
using System;

namespace AIWar {
    public partial class ForegroundObject {
        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount) {
            InitializePlayerTypeAnimator(FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
        }

        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset) {
            InitializePlayerTypeAnimator(FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, false);
        }

        public void InitializePlayerTypeAnimator(string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping) {
            // When this type is already cached, the cached animator is assigned directly, so the
            // path is not built and the full overload is not called.
            if (TypeAnimators.ContainsKey(Type)) {
                Animator = TypeAnimators[Type];
                return;
            }
            // The base image name is the type's name wrapped as Ships\<name>\.
            InitializeAnimator(@"Ships\" + Type + @"\", FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, IsAnimationLooping);
        }

        public void InitializeAnimator(string BaseImageName) {
            // Defaults are no far-zoom image name, a maximum animation index of 1, a skip count of
            // 0, no rotation and no looping.
            InitializeAnimator(BaseImageName, "", 1, 0, false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount) {
            InitializeAnimator(BaseImageName, "", MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount) {
            InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount,
                false, Mat.Zero, false);
        }

        public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping) {
            // An object keeps the first animator it gets, and later calls with other settings
            // change nothing.
            if (Animator != null) {
                return;
            }
            bool UsesTypeAnimator =
                true;
            // Explosion types opt out of sharing, so each explosion object gets a fresh animator
            // that is never added to the cache.
            switch (Type) {
                case ForegroundObjectType.ExplosionLarge:
                case ForegroundObjectType.ExplosionSmall:
                case
                    ForegroundObjectType.ExplosionLargeGreen:
                    UsesTypeAnimator =
                        false;
                    break;
            }

            if (UsesTypeAnimator && TypeAnimators.ContainsKey(Type)) {
                Animator = TypeAnimators[Type];
                return;
            }
            Animator = new ForegroundObjectAnimator(Type);
            Animator.IsTypeBasedAnimator = UsesTypeAnimator;
            if (UsesTypeAnimator) {
                // The animator is cached before its fields are set below. Setting those fields
                // through this reference also sets them on the cached entry.
                TypeAnimators[Type] = Animator;
            }
            Animator.BaseImageName = BaseImageName;
            Animator.FarZoomImageName = FarZoomImageName;
            Animator.MaxAnimationIndex = MaxAnimationIndex;
            Animator.MaxAnimationSkipCount = MaxAnimationSkipCount;
            Animator.FarZoomImageRotates = FarZoomImageRotates;
            Animator.FarZoomImageRotationOffset = FarZoomImageRotationOffset;
            Animator.IsAnimationLooping = IsAnimationLooping;
            // Only player units ask InitializeImages for a far-zoom image, and a player unit of
            // type WormholeAI does not.
            var PlayerUnit_Has_FarZoomImage = IsPlayerUnit;
            if (PlayerUnit_Has_FarZoomImage) {
                switch (Type) {
                    case ForegroundObjectType.WormholeAI:
                        PlayerUnit_Has_FarZoomImage = false;
                        break;
                }
            }
            Animator.InitializeImages(PlayerUnit_Has_FarZoomImage);
            // A player unit without a far-zoom image throws, except when GameForm.IsUILess is set.
            if (IsPlayerUnit && !GameForm.IsUILess && Animator.FarZoomImage == null) {
                throw new Exception("No far zoom image set for " + Type + "!");
            }
        }
    }
}
