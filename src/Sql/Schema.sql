-- SQL Server schema of the asset transaction records: a table for the end-user record and one
-- for each of its sections, a table for the on-site record and one for its items, and the two
-- procedures that AssetData.LoadFromDatabase calls. Each procedure returns the header row first
-- and then one result set a section, in the order and with the column order the readers use.

CREATE TABLE AssetDataFromEndUser (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    unique_value uniqueidentifier NOT NULL,
    cur_date datetime NOT NULL,
    cur_user nvarchar(255) NULL,
    cur_computer nvarchar(255) NULL,
    cur_ipaddress nvarchar(255) NULL,
    transaction_type nvarchar(50) NULL,
    additional_first_name nvarchar(100) NULL,
    additional_last_name nvarchar(100) NULL,
    additional_country_name nvarchar(100) NULL,
    additional_country_code nvarchar(10) NULL,
    additional_city nvarchar(100) NULL,
    additional_site_name nvarchar(100) NULL,
    additional_site_code nvarchar(50) NULL,
    additional_site_alias nvarchar(100) NULL,
    additional_reference_number nvarchar(100) NULL,
    additional_ticketing_tool nvarchar(100) NULL,
    additional_business_unit_name nvarchar(100) NULL,
    additional_business_unit_code nvarchar(50) NULL,
    is_shared bit NOT NULL DEFAULT 0,
    has_docking_station bit NOT NULL DEFAULT 0,
    additional_action_type nvarchar(100) NULL,
    cur_utc_offset int NULL,
    is_web_acceptance bit NOT NULL DEFAULT 0,
    external_reference nvarchar(255) NULL,
    extra_checkbox_1 bit NOT NULL DEFAULT 0,
    cur_user_email nvarchar(255) NULL
)
GO

CREATE TABLE AssetDataFromEndUser_Computer (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    chassis_type int NULL,
    is_selected bit NOT NULL DEFAULT 1
)
GO

CREATE TABLE AssetDataFromEndUser_Monitor (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    is_selected bit NOT NULL DEFAULT 1,
    extra_field_1 nvarchar(255) NULL,
    extra_field_2 nvarchar(255) NULL,
    extra_field_3 nvarchar(255) NULL,
    edid varbinary(max) NULL
)
GO

CREATE TABLE AssetDataFromEndUser_CDROMDrive (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    media_type nvarchar(255) NULL,
    device_id nvarchar(255) NULL
)
GO

CREATE TABLE AssetDataFromEndUser_DiskDrive (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    media_type nvarchar(255) NULL,
    device_id nvarchar(255) NULL,
    interface_type nvarchar(50) NULL,
    size bigint NULL
)
GO

CREATE TABLE AssetDataFromEndUser_Processor (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    speed int NULL,
    l2_cache_size int NULL,
    ext_clock int NULL,
    device_id nvarchar(255) NULL
)
GO

CREATE TABLE AssetDataFromEndUser_NetworkAdapter (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    model nvarchar(255) NULL,
    mac_address nvarchar(50) NULL,
    ip_address nvarchar(50) NULL
)
GO

CREATE TABLE AssetDataFromEndUser_Printer (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromEndUser (id),
    manufacturer nvarchar(255) NULL,
    model nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    is_selected bit NOT NULL DEFAULT 1,
    extra_field_1 nvarchar(255) NULL,
    extra_field_2 nvarchar(255) NULL,
    extra_field_3 nvarchar(255) NULL
)
GO

CREATE TABLE AssetDataFromOnSite (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    unique_value uniqueidentifier NOT NULL,
    cur_date datetime NOT NULL,
    cur_user nvarchar(255) NULL,
    cur_computer nvarchar(255) NULL,
    cur_ipaddress nvarchar(255) NULL,
    transaction_type nvarchar(50) NULL,
    additional_first_name nvarchar(100) NULL,
    additional_last_name nvarchar(100) NULL,
    additional_country_name nvarchar(100) NULL,
    additional_country_code nvarchar(10) NULL,
    additional_city nvarchar(100) NULL,
    additional_site_name nvarchar(100) NULL,
    additional_site_code nvarchar(50) NULL,
    additional_site_alias nvarchar(100) NULL,
    additional_stock_type_code nvarchar(50) NULL,
    additional_stock_type_name nvarchar(100) NULL,
    additional_business_unit_name nvarchar(100) NULL,
    additional_business_unit_code nvarchar(50) NULL,
    additional_action_type nvarchar(100) NULL,
    cur_utc_offset int NULL
)
GO

CREATE TABLE AssetDataFromOnSite_Item (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    asset_data_id int NOT NULL REFERENCES AssetDataFromOnSite (id),
    item_type nvarchar(50) NULL,
    product_number nvarchar(255) NULL,
    serial_number nvarchar(255) NULL,
    extra_field_1 nvarchar(255) NULL,
    extra_field_2 nvarchar(255) NULL,
    extra_field_3 nvarchar(255) NULL,
    extra_checkbox_1 bit NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE sp_AssetDataFromEndUser_Detail
    @id int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT id, unique_value, cur_date, cur_user, cur_computer, cur_ipaddress, transaction_type,
        additional_first_name, additional_last_name, additional_country_name, additional_country_code,
        additional_city, additional_site_name, additional_site_code, additional_site_alias,
        additional_reference_number, additional_ticketing_tool, additional_business_unit_name,
        additional_business_unit_code, is_shared, has_docking_station, additional_action_type,
        cur_utc_offset, is_web_acceptance, external_reference, extra_checkbox_1, cur_user_email
        FROM AssetDataFromEndUser WHERE id = @id;
    SELECT id, manufacturer, model, serial_number, chassis_type, is_selected
        FROM AssetDataFromEndUser_Computer WHERE asset_data_id = @id ORDER BY id;
    SELECT id, manufacturer, model, serial_number, is_selected, extra_field_1, extra_field_2,
        extra_field_3, edid
        FROM AssetDataFromEndUser_Monitor WHERE asset_data_id = @id ORDER BY id;
    SELECT id, manufacturer, model, serial_number, media_type, device_id
        FROM AssetDataFromEndUser_CDROMDrive WHERE asset_data_id = @id ORDER BY id;
    SELECT id, manufacturer, model, serial_number, media_type, device_id, interface_type, size
        FROM AssetDataFromEndUser_DiskDrive WHERE asset_data_id = @id ORDER BY id;
    SELECT id, manufacturer, model, speed, l2_cache_size, ext_clock, device_id
        FROM AssetDataFromEndUser_Processor WHERE asset_data_id = @id ORDER BY id;
    SELECT id, model, mac_address, ip_address
        FROM AssetDataFromEndUser_NetworkAdapter WHERE asset_data_id = @id ORDER BY id;
    SELECT id, manufacturer, model, serial_number, is_selected, extra_field_1, extra_field_2,
        extra_field_3
        FROM AssetDataFromEndUser_Printer WHERE asset_data_id = @id ORDER BY id;
END
GO

CREATE PROCEDURE sp_AssetDataFromOnSite_Detail
    @id int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT id, unique_value, cur_date, cur_user, cur_computer, cur_ipaddress, transaction_type,
        additional_first_name, additional_last_name, additional_country_name, additional_country_code,
        additional_city, additional_site_name, additional_site_code, additional_site_alias,
        additional_stock_type_code, additional_stock_type_name, additional_business_unit_name,
        additional_business_unit_code, additional_action_type, cur_utc_offset
        FROM AssetDataFromOnSite WHERE id = @id;
    SELECT id, item_type, product_number, serial_number, extra_field_1, extra_field_2,
        extra_field_3, extra_checkbox_1
        FROM AssetDataFromOnSite_Item WHERE asset_data_id = @id ORDER BY id;
END
GO
