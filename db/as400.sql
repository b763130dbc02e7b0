-- AS400: the cube file that CubePro and UpdateCubeUpd write.
CREATE TABLE IF NOT EXISTS CUBEPF
(
    CBPRON varchar(30),
    CBPCS varchar(10),
    CBLEN varchar(10),
    CBWID varchar(10),
    CBHGT varchar(10),
    CBADDU varchar(20),
    CBADDT varchar(8)
);
