-- Schema of DB\BagDB.db3 (LocalDB). Table = row class, column = public property, in the order
-- the classes declare them. Column types read back as the properties' types: int -> int,
-- double -> real, string -> text.
create table if not exists UserInfoLocal (
    IsAutomaticLogin int not null default 0,
    UserType text not null default '',
    UserID text not null default '',
    UserName text not null default '',
    Password text not null default '',
    Account text not null default '',
    DefaultOrgan text not null default '',
    Name text not null default '',
    SchoolName text not null default '',
    IP text not null default '',
    LoginDate text not null default '',
    BackGround int not null default 0,
    IsNotifyLogout int not null default 0
);
create table if not exists AppInfoLocal (
    AppID text not null default '',
    PreStart int not null default 0,
    AppName text not null default '',
    ImgURL text not null default '',
    IsUpdate int not null default 0,
    FileName text not null default '',
    OrganID text not null default '',
    SpaceID text not null default '',
    ftpUser text not null default '',
    ftpPwd text not null default '',
    Sort int not null default 0,
    Height real not null default 0,
    Width real not null default 0,
    WebURL text not null default '',
    AppType int not null default 0,
    OpenGroups int not null default 0,
    ImgDownloadState int not null default 0,
    AppDownloadState int not null default 0,
    Date text not null default '',
    UserID text not null default '',
    Version text not null default ''
);
create table if not exists SpaceInfoLocal (
    SpaceID text not null default '',
    SpaceName text not null default '',
    OrganID text not null default '',
    SpaceType text not null default '',
    ImgURL text not null default '',
    ImgDownloadState int not null default 0,
    UserID text not null default '',
    Sort int not null default 0
);
create table if not exists ClassAndUser (
    ClassID text not null default '',
    ClassName text not null default '',
    UserID text not null default '',
    UserName text not null default '',
    TypeID int not null default 0,
    LoginID text not null default '',
    Subject text not null default ''
);
create table if not exists RegularAppSort (
    AppID text not null default '',
    UserID text not null default '',
    Sort int not null default 0,
    AppName text not null default ''
);
create table if not exists OrganInfoLocal (
    OrganID text not null default '',
    OrganName text not null default '',
    ImgURL text not null default '',
    ImgDownloadState int not null default 0,
    UserID text not null default '',
    OrganType text not null default ''
);
create table if not exists BookInfoLocal (
    UserId text not null default '',
    AppId text not null default '',
    AppResourceID text not null default '',
    AppResourceName text not null default '',
    AppResourceState int not null default 0
);
