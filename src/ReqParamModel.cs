/*
 * Defines the request parameters the host supplies and two sets of string constants, one for
 * product ids and one for database type names. Global reads productId, lockNo and ServerType from
 * CheckRequestParams to fetch rules. The constructor sets ServerType to the MsSql value, isDemo to
 * false and AppId to empty; the connection fields start null.
 */
namespace CheckLibrary
{
    public class CheckReqParam
    {
        public CheckReqParam()
        {
            // Because of this default, a host on MySQL or Oracle must set ServerType itself to one
            // of the SqlServerType values.
            ServerType = SqlServerType.SQLServer_MSSQL;
            isDemo = false;
            AppId = "";
        }
        /// <summary>
        /// 门店号、商户号
        /// </summary>
        public string lockNo { set; get; }

        public bool isDemo { set; get; }

        /// <summary>
        /// 机器唯一标识
        /// </summary>
        public string sn { set; get; }

        /// <summary>
        /// 产品标识
        /// </summary>
        public string productId { set; get; }

        /// <summary>
        /// 数据库类型 MsSql || MySql
        /// </summary>
        public string ServerType { set; get; }

        /// <summary>
        /// 服务器名称
        /// </summary>
        public string ServerName { set; get; }

        /// <summary>
        /// 服务器端口  默认使用3306
        /// </summary>
        public string ServerPort { set; get; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DbName { set; get; }

        /// <summary>
        /// 数据库用户名
        /// </summary>
        public string DbUser { set; get; }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public string DbPass { set; get; }

        /// <summary>
        /// AppId是第三方调用系统使用的标识 不可为空字符串 但可以不定义 不定义会使用空格
        /// </summary>
        public string AppId { set; get; }

        /// <summary>
        /// 数据库版本
        /// </summary>
        public string Db_Version { set; get; }

        /// <summary>
        /// 字符串类型的连接信息
        /// </summary> 
        public string ConnStr { set; get; }
    }

    /// <summary>
    /// Values for productId. Being const, they are compiled into each caller.
    /// </summary>
    public class Product
    {
        // isszm和v6.0
        public const string PRODUCTID_ESTORE10 = "ESTORE10";

        public const string PRODUCTID_ISSZMBALV8 = "ISSZMBALV8";

        public const string PRODUCTID_ISSYYTV3 = "ISSYYTV3";
        public const string PRODUCTID_ISSYYTPROV3 = "ISSYYTPROV3";

        public const string PRODUCTID_ISSYYTPROV3JOIN = "ISSYYTPROV3JOIN";
        public const string PRODUCTID_HBPOSEV9 = "HBPOSEV9";

        public const string PRODUCTID_HBPOSEPRO = "HBPOSEPRO";
        /// <summary>
        /// ISS智慧零售终端v20 和v6.0
        /// </summary>
        public const string PRODUCTID_ISSZMV10 = "ISSZMV10";
        public const string PRODUCTID_ESHOP5 = "ESHOP5";
        public const string PRODUCTID_EWEIGHT5 = "EWEIGHT5";
        public const string PRODUCTID_ESHOPMY6 = "ESHOPMY6";
        public const string PRODUCTID_EBEAUTY5 = "EBEAUTY5";
        public const string PRODUCTID_ESHOP4 = "ESHOP4";
        public const string PRODUCTID_ESHOPFS5 = "ESHOPFS5";
        public const string PRODUCTID_ESHOPFS4 = "ESHOPFS4";
        public const string PRODUCTID_MSTJ6 = "MSTJ6";
    }

    /// <summary>
    /// Values for ServerType. Being strings rather than an enum, they do not stop other text from
    /// being assigned, and Global passes the value unchanged to the rule lookup.
    /// </summary>
    public class SqlServerType
    {
        /// <summary>
        /// MSSQL数据库类型描述值
        /// </summary>
        public const string SQLServer_MSSQL = "MsSql";

        /// <summary>
        /// MySQL数据库类型描述值
        /// </summary>
        public const string SQLServer_MYSQL = "MySql";

        /// <summary>
        /// Oracle数据库类型描述值
        /// </summary>
        public const string SQLServer_ORACLE = "Oracle";
    }
}
