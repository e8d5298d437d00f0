drop table if exists "actPay", "actPay1", "actPayVisa", "actPayVisa1", "tsbPay", "tsbPayDtl";

create table "actPay" (
    "acmYear" smallint, "acmNo" integer, "acpPayYear" smallint, "acpPayNo" smallint,
    "acpPayNoPrv" smallint, "acmDate" timestamp, "acpPayName" varchar(100), "acpMemo" varchar(500), "acpSubMemo" varchar(500),
    "acpMarkUnitNo" varchar(20), "acpMarkUserNo" varchar(20), "acpMarkDate" timestamp, "acpMoney" numeric(18,2),
    "acpPassFlag" varchar(1), "acpPassDate" timestamp, "acpPassDTime" timestamp, "acpPassUser" varchar(20),
    "acpProdVisaKind" varchar(10), "acpEtcPayment" varchar(10), "acpGroupNo" varchar(20), "acpEtcPayWordNum" varchar(50),
    "acpCreateUser" varchar(20), "acpCreateDTime" timestamp, "acpModifyUser" varchar(20), "acpModifyDTime" timestamp,
    primary key ("acmYear", "acmNo", "acpPayYear", "acpPayNo"));

create table "actPay1" (
    "acmYear" smallint, "acmNo" integer, "acpPayYear" smallint, "acpPayNo" smallint, "acpPayNo1" smallint,
    "acpPayYear1" smallint, "acpPayNoPrv" smallint, "acpMoney" numeric(18,2), "acpMarkDate" timestamp, "acpPassDate" timestamp, "acpIsAudit" varchar(1),
    primary key ("acmYear", "acmNo", "acpPayYear", "acpPayNo", "acpPayNo1"));

create table "actPayVisa" (
    "acmYear" smallint, "acmNo" integer, "acvNo" smallint, "acmNo1" smallint, "acvNo1" smallint, "acmNo2" smallint, "acvNo2" smallint,
    "acpPayYear" smallint, "acpPayNo" smallint, "acvSubNo" smallint,
    "acmNoPrv" smallint not null, "acpPayNoPrv" smallint, "acvMoney" numeric(18,2), "acvAdjustMoney" numeric(18,2),
    "acvPrePayFlag" varchar(1), "acvFinalKind" varchar(1), "acvFinalDate" timestamp, "FK_VisaNo" integer, "FK_DetailNo" integer,
    "acvOutlayYear" smallint, "acvOutlayCode" varchar(50), "acvBgtSourceCode" varchar(10), "acvAccKind" varchar(10), "acvBizCode" varchar(20),
    "acvMemo" varchar(500), "acvPlanCode" varchar(50), "acvExchMakeDate" timestamp, "acvExchPassDate" timestamp, "acvBgtDepCode" varchar(20),
    primary key ("acmYear", "acmNo", "acvNo", "acmNo1", "acvNo1", "acmNo2", "acvNo2", "acpPayYear", "acpPayNo", "acvSubNo"));

create table "actPayVisa1" (like "actPayVisa");
alter table "actPayVisa1" add "acpPayNo1" smallint, add "acvSubNo1" smallint,
    add primary key ("acmYear", "acmNo", "acvNo", "acmNo1", "acvNo1", "acmNo2", "acvNo2", "acpPayYear", "acpPayNo", "acvSubNo", "acpPayNo1", "acvSubNo1");

create table "tsbPay" (
    "tsbYear" smallint, "tsbApplyNo" integer, "tsbDecideNo" smallint, "tsbPayYear" smallint, "tsbPayNo" integer,
    "tspPayMonth" smallint, "tspPayDay" smallint, "tsbMarkDate" timestamp, "tsbMarkUnitNo" varchar(20), "tsbMarkUserNo" varchar(20),
    "tsbMoney" numeric(18,2), "tsbMemo" varchar(500), "tsbCreateDTime" timestamp, "tsbCreateUser" varchar(20),
    "tsbModifyDTime" timestamp, "tsbModifyUser" varchar(20), "tsbPassFlag" varchar(1), "tsbPassDTime" timestamp, "tsbPassUser" varchar(20),
    "tsbProdVisaKind" varchar(10), "isEtcPayment" varchar(10), "tsbGroupNo" varchar(20), "tsbEtcPayWordNum" varchar(50), "tsbIsAudit" varchar(1),
    primary key ("tsbYear", "tsbApplyNo", "tsbDecideNo", "tsbPayYear", "tsbPayNo"));

create table "tsbPayDtl" (
    "tsbYear" smallint, "tsbApplyNo" integer, "tsbApplySeq" integer, "tsbDecideNo" smallint, "tsbDecideSeq" smallint,
    "tsbPayYear" smallint, "tsbPayNo" integer,
    "tsbPayeeName" varchar(100), "tsbOutlayYear" smallint, "tsbOutlayCode" varchar(50), "tsbBgtSourceCode" varchar(10), "tsbAccKind" varchar(10),
    "tsbBizCode" varchar(20), "tsbMoney" numeric(18,2), "tsbEstimateMoney" numeric(18,2), "tsbFee" numeric(18,2), "tsbPreMoney" numeric(18,2),
    "tsbCash" numeric(18,2), "tsbMemo" varchar(500), "tsbFinalKind" varchar(1), "tsbFinalDate" timestamp, "tsbPlanCode" varchar(50),
    "tsbExchMakeDate" timestamp, "tsbExchPassDate" timestamp, "FK_VisaNo1" integer, "FK_DetailNo1" integer, "tsbBgtDepCode" varchar(20),
    "tsbPayNoMapping" integer,
    primary key ("tsbYear", "tsbApplyNo", "tsbApplySeq", "tsbDecideNo", "tsbDecideSeq", "tsbPayYear", "tsbPayNo"));
