-- Stand-in for the ERP's SQL Server database (MariaDB): tables other than customers, addresses
-- and documents (those are in 20_schema_kh_dok.sql). Columns are those the program's SQL and the
-- InsERT stand-in use.

-- Company data, operators and licences (read by the InsERT stand-in's GT/Subiekt)
CREATE TABLE pd_Podmiot (
  pd_Id INT NOT NULL PRIMARY KEY,
  pd_Nazwa VARCHAR(255) NOT NULL,
  pd_NIP VARCHAR(20) NOT NULL
);
CREATE TABLE pd_Operator (
  op_Id INT NOT NULL PRIMARY KEY,
  op_Login VARCHAR(50) NOT NULL,
  op_Haslo VARCHAR(50) NOT NULL DEFAULT ''
);
CREATE TABLE pd_Licencja (
  lic_Id INT NOT NULL PRIMARY KEY,
  lic_Produkt VARCHAR(100) NOT NULL
);

-- Identifier counters: ido_wartosc is the next free id of table ido_nazwa
CREATE TABLE ins_ident (
  ido_nazwa VARCHAR(50) NOT NULL PRIMARY KEY,
  ido_wartosc INT NOT NULL
);

-- Dictionaries
CREATE TABLE sl_StawkaVAT (
  vat_Id INT NOT NULL PRIMARY KEY,
  vat_Nazwa VARCHAR(50) NOT NULL,
  vat_Stawka DECIMAL(10,2) NOT NULL,
  vat_Symbol VARCHAR(5) NOT NULL
);
CREATE TABLE sl_Magazyn (
  mag_Id INT NOT NULL PRIMARY KEY,
  mag_Symbol VARCHAR(20) NOT NULL,
  mag_Nazwa VARCHAR(50) NOT NULL,
  mag_Glowny TINYINT(1) NOT NULL DEFAULT 0
);
CREATE TABLE sl_Panstwo (
  pa_Id INT NOT NULL PRIMARY KEY,
  pa_Nazwa VARCHAR(50) NOT NULL,
  pa_KodPanstwaUE VARCHAR(2) NOT NULL DEFAULT '',
  pa_CzlonekUE TINYINT(1) NOT NULL DEFAULT 0
);
CREATE TABLE sl_Waluta (
  wal_Symbol VARCHAR(3) NOT NULL PRIMARY KEY,
  wal_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE sl_FormaPlatnosci (
  fp_Id INT NOT NULL PRIMARY KEY,
  fp_Nazwa VARCHAR(50) NOT NULL,
  fp_Termin INT NOT NULL DEFAULT 0,
  fp_Typ INT NOT NULL DEFAULT 0
);
CREATE TABLE sl_Kategoria (
  kat_Id INT NOT NULL PRIMARY KEY,
  kat_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE sl_GrupaKh (
  grk_Id INT NOT NULL PRIMARY KEY,
  grk_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE rb__RachBankowy (
  rb_Id INT NOT NULL PRIMARY KEY,
  rb_Nazwa VARCHAR(50) NOT NULL,
  rb_Numer VARCHAR(50) NOT NULL DEFAULT '',
  rb_IdWaluty VARCHAR(3) NOT NULL DEFAULT 'PLN',
  rb_Podstawowy TINYINT(1) NOT NULL DEFAULT 0,
  rb_TypObiektu INT NOT NULL DEFAULT 0,
  rb_IdObiektu INT NULL
);

-- Flags
CREATE TABLE fl_Grupy (
  flp_Id INT NOT NULL PRIMARY KEY,
  flp_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE fl__Flagi (
  flg_Id INT NOT NULL PRIMARY KEY,
  flg_Numer INT NOT NULL,
  flg_Text VARCHAR(50) NOT NULL,
  flg_IdGrupy INT NOT NULL,
  flg_Domyslna TINYINT(1) NOT NULL DEFAULT 0
);

-- Parameters (one row each)
CREATE TABLE tw_Parametr (
  twp_Id INT NOT NULL PRIMARY KEY,
  twp_SymbolAuto TINYINT(1) NOT NULL DEFAULT 0,
  twp_Nazwa1 VARCHAR(50) NULL, twp_Nazwa2 VARCHAR(50) NULL, twp_Nazwa3 VARCHAR(50) NULL, twp_Nazwa4 VARCHAR(50) NULL,
  twp_Nazwa5 VARCHAR(50) NULL, twp_Nazwa6 VARCHAR(50) NULL, twp_Nazwa7 VARCHAR(50) NULL, twp_Nazwa8 VARCHAR(50) NULL,
  twp_NazwaCeny1 VARCHAR(50) NULL, twp_NazwaCeny2 VARCHAR(50) NULL, twp_NazwaCeny3 VARCHAR(50) NULL,
  twp_NazwaCeny4 VARCHAR(50) NULL, twp_NazwaCeny5 VARCHAR(50) NULL, twp_NazwaCeny6 VARCHAR(50) NULL,
  twp_NazwaCeny7 VARCHAR(50) NULL, twp_NazwaCeny8 VARCHAR(50) NULL, twp_NazwaCeny9 VARCHAR(50) NULL,
  twp_NazwaCeny10 VARCHAR(50) NULL
);
CREATE TABLE kh_Parametr (
  khp_Id INT NOT NULL PRIMARY KEY,
  khp_SymbolAuto TINYINT(1) NOT NULL DEFAULT 0
);

-- Products. tw_Rodzaj: 1 towar, 2 usługa, 4 komplet.
CREATE TABLE tw__Towar (
  tw_Id INT NOT NULL PRIMARY KEY,
  tw_Rodzaj INT NOT NULL DEFAULT 1,
  tw_Symbol VARCHAR(20) NOT NULL,
  tw_Nazwa VARCHAR(50) NOT NULL,
  tw_Opis VARCHAR(255) NOT NULL DEFAULT '',
  tw_Uwagi VARCHAR(255) NOT NULL DEFAULT '',
  tw_WWW VARCHAR(255) NOT NULL DEFAULT '',
  tw_Charakter TEXT NULL,
  tw_DostSymbol VARCHAR(20) NULL,
  tw_PodstKodKresk VARCHAR(20) NULL,
  tw_JednMiary VARCHAR(10) NOT NULL DEFAULT 'szt.',
  tw_IdVatSp INT NOT NULL,
  tw_IdGrupa INT NULL,
  tw_IdProducenta INT NULL,
  tw_IdPodstDostawca INT NULL,
  tw_CenaKartotekowa DECIMAL(19,4) NULL,
  tw_Masa DECIMAL(19,4) NULL,
  tw_Wysokosc DECIMAL(19,4) NULL,
  tw_Szerokosc DECIMAL(19,4) NULL,
  tw_Glebokosc DECIMAL(19,4) NULL,
  tw_Objetosc DECIMAL(19,4) NULL,
  tw_SklepInternet TINYINT(1) NOT NULL DEFAULT 0,
  tw_Zablokowany TINYINT(1) NOT NULL DEFAULT 0,
  tw_Pole1 VARCHAR(50) NOT NULL DEFAULT '', tw_Pole2 VARCHAR(50) NOT NULL DEFAULT '',
  tw_Pole3 VARCHAR(50) NOT NULL DEFAULT '', tw_Pole4 VARCHAR(50) NOT NULL DEFAULT '',
  tw_Pole5 VARCHAR(50) NOT NULL DEFAULT '', tw_Pole6 VARCHAR(50) NOT NULL DEFAULT '',
  tw_Pole7 VARCHAR(50) NOT NULL DEFAULT '', tw_Pole8 VARCHAR(50) NOT NULL DEFAULT '',
  UNIQUE KEY ux_tw_Symbol (tw_Symbol)
);
-- Sale prices of a product: levels 1..10 (netto, brutto = netto with the product's VAT rate)
CREATE TABLE tw_Cena (
  tc_IdTowar INT NOT NULL PRIMARY KEY,
  tc_CenaNetto1 DECIMAL(19,4) NULL, tc_CenaNetto2 DECIMAL(19,4) NULL, tc_CenaNetto3 DECIMAL(19,4) NULL,
  tc_CenaNetto4 DECIMAL(19,4) NULL, tc_CenaNetto5 DECIMAL(19,4) NULL, tc_CenaNetto6 DECIMAL(19,4) NULL,
  tc_CenaNetto7 DECIMAL(19,4) NULL, tc_CenaNetto8 DECIMAL(19,4) NULL, tc_CenaNetto9 DECIMAL(19,4) NULL,
  tc_CenaNetto10 DECIMAL(19,4) NULL,
  tc_CenaBrutto1 DECIMAL(19,4) NULL, tc_CenaBrutto2 DECIMAL(19,4) NULL, tc_CenaBrutto3 DECIMAL(19,4) NULL,
  tc_CenaBrutto4 DECIMAL(19,4) NULL, tc_CenaBrutto5 DECIMAL(19,4) NULL, tc_CenaBrutto6 DECIMAL(19,4) NULL,
  tc_CenaBrutto7 DECIMAL(19,4) NULL, tc_CenaBrutto8 DECIMAL(19,4) NULL, tc_CenaBrutto9 DECIMAL(19,4) NULL,
  tc_CenaBrutto10 DECIMAL(19,4) NULL
);
CREATE TABLE tw_Stan (
  st_TowId INT NOT NULL,
  st_MagId INT NOT NULL,
  st_Stan DECIMAL(19,4) NOT NULL DEFAULT 0,
  st_StanRez DECIMAL(19,4) NOT NULL DEFAULT 0,
  PRIMARY KEY (st_TowId, st_MagId)
);
CREATE TABLE tw_ZmianaTw (
  twz_Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  twz_TowarId INT NOT NULL,
  twz_CzasModyf DATETIME NOT NULL,
  KEY ix_twz_TowarId (twz_TowarId)
);
CREATE TABLE tw_Zdjecie (
  zd_Id INT NOT NULL PRIMARY KEY,
  zd_IdTowar INT NOT NULL,
  zd_Glowne TINYINT(1) NOT NULL DEFAULT 0,
  zd_Zdjecie LONGBLOB NOT NULL
);

-- Features, groups, models
CREATE TABLE sl_CechaTw (
  ctw_Id INT NOT NULL PRIMARY KEY,
  ctw_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE tw_CechaTw (
  cht_Id INT NOT NULL PRIMARY KEY,
  cht_IdTowar INT NOT NULL,
  cht_IdCecha INT NOT NULL
);
CREATE TABLE sl_GrupaTw (
  grt_Id INT NOT NULL PRIMARY KEY,
  grt_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE sl_ModelTw (
  mdt_Id INT NOT NULL PRIMARY KEY,
  mdt_Nazwa VARCHAR(50) NOT NULL
);
CREATE TABLE sl_ModelTowar (
  mtw_IdTowar INT NOT NULL PRIMARY KEY,
  mtw_IdModel INT NOT NULL
);
