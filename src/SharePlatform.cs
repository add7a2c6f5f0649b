// The share targets of the share panels.
public enum SharePlatform
{
    WeChatTimeline,
    WeChat,
    WeiBo,
    QQ,
    QZone
}
