create table pbLodop (iRecNo int primary key, sPbName varchar(100), sLodopCode text);
create table pbLodopSource (iRecNo int auto_increment primary key, iMainRecNo int, sName varchar(100), sSql text);
create table bscDataThisCompany (sCompanyName varchar(100), sAddress varchar(200), sTel varchar(50));
create view vwbscDataThisCompanyInfo as select sCompanyName, sAddress, sTel from bscDataThisCompany;
