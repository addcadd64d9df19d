/// <summary>The build's channel, named by the "platform" setting; it decides how VipUI pays.</summary>
public enum PlatformNameEnum
{
    Normal_Platfrom,
    JinLi_Platfrom,
    XiaoMi_Platfrom,
    WeiSai_Platform,
}
