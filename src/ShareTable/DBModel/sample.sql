insert into "actPay" ("acmYear", "acmNo", "acpPayYear", "acpPayNo", "acpPayNoPrv", "acmDate", "acpPayName", "acpMemo", "acpMoney", "acpPassFlag", "acpProdVisaKind")
values (115, 1, 115, 1, 1, '2026-03-15', '大同文具行', '購置辦公用品', 15000, '1', '1'),
       (115, 1, 115, 2, 2, '2026-03-15', '大同文具行', '預付辦公用品', 3000, '1', '1');

insert into "actPayVisa" ("acmYear", "acmNo", "acvNo", "acmNo1", "acvNo1", "acmNo2", "acvNo2", "acpPayYear", "acpPayNo", "acvSubNo", "acmNoPrv", "acpPayNoPrv", "acvMoney", "acvPrePayFlag", "acvOutlayYear", "acvOutlayCode", "acvBgtSourceCode", "acvAccKind", "acvBizCode", "acvMemo")
values (115, 1, 1, 1, 1, 0, 0, 115, 1, 1, 1, 1, 10000, '0', 115, '5103010000', '1', '1', '01', '文具'),
       (115, 1, 2, 1, 2, 0, 0, 115, 1, 2, 1, 1, 5000, '0', 115, '5103010000', '1', '1', '01', '紙張'),
       (115, 1, 3, 1, 3, 0, 0, 115, 2, 1, 1, 2, 3000, '1', 115, '5103010000', '1', '1', '01', '碳粉');
