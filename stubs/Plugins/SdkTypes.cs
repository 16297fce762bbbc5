// Stand-in for the ad/IAP SDK's enums AdType (kind of ad in ad events) and SkuType (kind of store product).
public enum AdType
{
    FULL,
    REWARD
}

public enum SkuType
{
    PRODUCT
}
