delete from pbLodop;
delete from pbLodopSource;
delete from bscDataThisCompany;
drop table if exists sdOrder;
create table sdOrder (iRecNo int, sBillNo varchar(20));
insert into sdOrder values (7, 'SO-7'), (8, 'SO-8 </script>');
insert into bscDataThisCompany values ('Acme Ltd', '1 Main St', '555-0100');
insert into pbLodop values (1, 'Order', 'LODOP.PRINT_INIT(&apos;order&apos;);LODOP.ADD_PRINT_TEXT(10,10,300,20,thisCompany[0].sCompanyName);LODOP.ADD_PRINT_TEXT(40,10,300,20,sdOrder[0].sBillNo);'), (2, 'Broken', '');
insert into pbLodopSource (iMainRecNo, sName, sSql) values (1, 'sdOrder', 'select * from sdOrder where iRecNo=@key'), (2, 'bad', 'select * from noSuchTable');
