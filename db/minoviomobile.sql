-- Web server database (MinovioMobile): track-and-trace users, portal data, appointments
-- and the saved cube uploads.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo.TntUser
(
    CellNo varchar(20) PRIMARY KEY,
    ExpireDate varchar(20)
);

CREATE TABLE IF NOT EXISTS dbo.PortalData
(
    ProNo varchar(30),
    Shipper varchar(50),
    Consignee varchar(50),
    Status varchar(30)
);

CREATE TABLE IF NOT EXISTS dbo.Appointment
(
    ProNo varchar(30),
    ApptDate varchar(8),
    ApptTime varchar(6)
);

CREATE TABLE IF NOT EXISTS dbo.SaveCubeData
(
    ID serial PRIMARY KEY,
    Phone varchar(20),
    CubeData varchar(4000),
    Querys varchar(4000),
    Updated varchar(1),
    UpdateDay varchar(8),
    TestData varchar(1)
);
