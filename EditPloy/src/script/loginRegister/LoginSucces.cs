namespace script.loginRegister
{
    /// <summary>
    /// Login session: set by the sign-in and by saving.
    /// </summary>
    public class LoginSucces
    {
        public static string tokens = "";// 登录令牌
        public static string OrderID = "";// 当前方案id，首次保存后由服务器返回
        public static bool Saved;// 场景是否已保存
    }
}
