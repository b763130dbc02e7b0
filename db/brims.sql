-- FRIMS database (Brims): the assets, departments and customers that DataProMs reads.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo.Asset
(
    Asset_ID varchar(20) PRIMARY KEY,
    Dept_ID varchar(20),
    Asset_AppName varchar(50),
    Asset_Phone varchar(20)
);

CREATE TABLE IF NOT EXISTS dbo.Department
(
    Dept_ID varchar(20) PRIMARY KEY,
    Cust_ID varchar(20)
);

CREATE TABLE IF NOT EXISTS dbo.Customer
(
    Cust_ID varchar(20) PRIMARY KEY,
    Cust_As_Cstr varchar(255)
);
