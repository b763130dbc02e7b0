-- Imaging database (fiodata): where the images of a pro are filed, read by ImgPro.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo.IMGPath
(
    ippathkey integer PRIMARY KEY,
    IPPath varchar(255)
);

CREATE TABLE IF NOT EXISTS dbo.IMGFind
(
    ippathkey integer,
    Find01 varchar(30),
    DTId integer
);

CREATE TABLE IF NOT EXISTS dbo.DocType
(
    DTId integer PRIMARY KEY,
    Xref varchar(30)
);
