-- Local database of the platform (DB\ubook.db3): login, spaces, apps, dictionary.
CREATE TABLE IF NOT EXISTS ubook_user (
    id TEXT PRIMARY KEY,
    org_account TEXT, account TEXT, name TEXT, nick TEXT, sex TEXT,
    birthday TEXT, birthday_view TEXT, phase TEXT, phase_id TEXT,
    grade_level TEXT, grade_level_id TEXT, area_ids TEXT, area_names TEXT,
    oicq TEXT, msn TEXT, address TEXT, zipcode TEXT, account_status TEXT, password TEXT,
    cellphone TEXT, cellphone_view TEXT, cellphone_valid TEXT,
    mail TEXT, mail_valid TEXT, mail_view TEXT, first_login TEXT,
    user_type INTEGER, last_login_date TEXT, login_times INTEGER, banlance TEXT,
    org_id TEXT, org_name TEXT, created_date TEXT,
    auto_login INTEGER, remember_password INTEGER, logo BLOB
);
CREATE TABLE IF NOT EXISTS app_space (
    Space_id INTEGER PRIMARY KEY,
    Logo_address TEXT, LocalLogoFile TEXT, del TEXT, Issued TEXT, user_type_s TEXT, user_type_t TEXT
);
CREATE TABLE IF NOT EXISTS rel_space_org (
    Org_id INTEGER, Org_name TEXT, Logo_address TEXT, Space_id INTEGER, Space_name TEXT,
    PRIMARY KEY (Org_id, Space_id)
);
CREATE TABLE IF NOT EXISTS app_product (
    Pro_id TEXT PRIMARY KEY,
    Pro_name TEXT, Pro_type INTEGER, Pro_link_address TEXT, win_width REAL, Win_height REAL,
    org_id TEXT, space_id INTEGER, platform_id TEXT, user_platform_id TEXT, downloadtime TEXT
);
CREATE TABLE IF NOT EXISTS rel_space_product (
    Space_id INTEGER, Pro_id TEXT,
    PRIMARY KEY (Space_id, Pro_id)
);
CREATE TABLE IF NOT EXISTS sys_dic (
    id INTEGER PRIMARY KEY,
    dic_name TEXT, cascade_dic_ids TEXT, child_count INTEGER, dic_level INTEGER,
    dic_orderby INTEGER, dic_status INTEGER, operator TEXT, parent_id INTEGER
);
