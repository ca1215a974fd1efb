using System;
using System.Collections.Generic;
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// App entry. OpenGroups is a field, so reflection over properties does not see it. A subclass
    /// that redeclares UserType hides this one, and reads through an AppProduct reference still
    /// return this property.
    /// </summary>
    public class AppProduct : BaseInfo
    {
        /// <summary>
        /// 机构ID
        /// </summary>
        public string OrganiztionId { get; set; }
        /// <summary>
        /// 空间ID
        /// </summary>
        public string SpaceID { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 页面链接地址
        /// </summary>
        public string WebURL { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 应用类型 0桌面软件 1页面应用
        /// </summary>
        public int AppType { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        public UserType UserType { get; set; }
        /// <summary>
        /// 是否是下载；1 下载的应用 其他的则不是。
        /// </summary>
        public int AppDownloadState { get; set; }
        /// <summary>
        /// 版本号，暂时空。
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 开发公司
        /// </summary>
        public string CooperatorName { get; set; }
        /// <summary>
        /// 下载次数
        /// </summary>
        public string TotalCore { get; set; }
        /// <summary>
        /// 介绍
        /// </summary>
        public string Introduce { get; set; }
        /// <summary>
        /// 是否需要更新 0、不需要；1、更新；默认为：0
        /// </summary>
        public int IsUpdate { get; set; }
        /// <summary>
        /// ftp用户名
        /// </summary>
        public string ftpUserName { get; set; }
        /// <summary>
        /// ftp密码
        /// </summary>
        public string ftpPwd { get; set; }
        /// <summary>
        /// GadgetType为视频格式时有效
        /// 是否免学校黑板程序,0免,非0弹输入密码框(新版本)
        /// </summary>
        public int AppPreStart { get; set; }
        /// <summary>
        /// 机构id
        /// </summary>
        public string CompanyID { get; set; }

        /// <summary>
        /// 是否有子应用
        /// </summary>
        public bool OpenGroups=false;

        
    }

    /// <summary>
    /// 资源库--普通资源
    /// </summary>
    public class RegularAppProduct : AppProduct
    {
        /// <summary>
        /// 用户类型
        /// </summary>
        public UserType UserType { get; set; }
    }

    /// <summary>
    /// 机构数据
    /// </summary>
    public class Organization : BaseInfo
    {
        /// <summary>
        /// 组织机构授权的空间集合 2014-02-26更改为可以为NULL
        /// </summary>
        public List<Space> Spaces { get; set; }
        /// <summary>
        /// 机构类型
        /// </summary>
        public OrganType OrganType { get; set; }
    }

    /// <summary>
    /// A plain name and id pair. Unlike the other types in this file, it does not derive from
    /// BaseInfo.
    /// </summary>
    public class Areas
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public string Id { get; set; }
    }
}
