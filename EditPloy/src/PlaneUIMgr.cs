/// <summary>
/// Plan details the user enters before saving; unset fields stay null.
/// </summary>
public class PlaneUIMgr
{
    public static PlaneBaseInfo BaseInfo = new PlaneBaseInfo();

    public class PlaneBaseInfo
    {
        public string UserName;// 用户名
        public string telphone;// 电话
        public string planeName;// 方案名
        public string fengge;// 风格
        public string houseType;// 户型
    }
}
