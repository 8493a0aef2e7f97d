// Stand-in for the ByteDance.Union (Pangle) ads SDK: the description of an ad request, made with
// its fluent Builder.
namespace ByteDance.Union
{
    public class AdSlot
    {
        internal string codeId;
        internal bool supportDeepLink;
        internal int imageAcceptedWidth;
        internal int imageAcceptedHeight;
        internal string rewardName;
        internal int rewardAmount;
        internal string userId;
        internal string mediaExtra;
        internal AdOrientation orientation;
        internal AdSlotType nativeAdType;
        internal int adCount = 1;

        public class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId)
            {
                slot.codeId = codeId;
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                slot.supportDeepLink = support;
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                slot.imageAcceptedWidth = width;
                slot.imageAcceptedHeight = height;
                return this;
            }

            public Builder SetRewardName(string name)
            {
                slot.rewardName = name;
                return this;
            }

            public Builder SetRewardAmount(int amount)
            {
                slot.rewardAmount = amount;
                return this;
            }

            public Builder SetUserID(string userId)
            {
                slot.userId = userId;
                return this;
            }

            public Builder SetMediaExtra(string extra)
            {
                slot.mediaExtra = extra;
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                slot.orientation = orientation;
                return this;
            }

            public Builder SetNativeAdType(AdSlotType type)
            {
                slot.nativeAdType = type;
                return this;
            }

            public Builder SetAdCount(int count)
            {
                slot.adCount = count;
                return this;
            }

            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}
