namespace Framework
{
    /// <summary>
    /// Values 6 to 10 are unused.
    /// </summary>
    public enum AccountType
    {
        /// <summary>
        ///     游客
        /// </summary>
        ANONYMOUS = 0,

        /// <summary>
        ///     注册账号
        /// </summary>
        REGISTERED = 1,

        /// <summary>
        ///     新浪微博
        /// </summary>
        SINA_WEIBO = 2,

        /// <summary>
        ///     QQ
        /// </summary>
        QQ = 3,

        /// <summary>
        ///     腾讯微博
        /// </summary>
        QQ_WEIBO = 4,

        /// <summary>
        ///     91手机登录
        /// </summary>
        ND91 = 5,

        /// <summary>
        ///     自定义
        /// </summary>
        TYPE1 = 11,

        /// <summary>
        /// The custom types run from 11 to 20, alongside TYPE1.
        /// </summary>
        TYPE2 = 12,
        TYPE3 = 13,
        TYPE4 = 14,
        TYPE5 = 15,
        TYPE6 = 16,
        TYPE7 = 17,
        TYPE8 = 18,
        TYPE9 = 19,
        TYPE10 = 20
    }
}
