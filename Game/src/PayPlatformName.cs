/// <summary>Where a payment goes (IPlatform.Pay).</summary>
public enum PayPlatformName
{
    Test_Platfrom,
    AliPay_Platfrom,
    WeChat_PLATFORM,
    JinLi_Platfrom,
    XiaoMi_Platfrom,
    WeiSai_Platfrom,
}
