-- Stand-in for the ERP's SQL Server database (MariaDB): customers, their addresses and phones, sales
-- documents and their positions, as the program's SQL and the InsERT stand-in read and write them.

-- Customers
CREATE TABLE kh__Kontrahent (
  kh_Id INT NOT NULL PRIMARY KEY,
  kh_Symbol VARCHAR(20) NOT NULL,
  kh_Typ INT NOT NULL DEFAULT 0,
  kh_Osoba TINYINT(1) NOT NULL DEFAULT 0,
  kh_Imie VARCHAR(20) NOT NULL DEFAULT '',
  kh_Nazwisko VARCHAR(51) NOT NULL DEFAULT '',
  kh_EMail VARCHAR(255) NOT NULL DEFAULT '',
  kh_Zablokowany TINYINT(1) NOT NULL DEFAULT 0,
  kh_IdGrupa INT NULL,
  kh_IdFormaP INT NULL,
  kh_AdresDostawy TINYINT(1) NOT NULL DEFAULT 0,
  UNIQUE KEY ux_kh_Symbol (kh_Symbol)
);

-- Addresses. adr_TypAdresu for a customer (adr_IdObiektu = kh_Id): 1 main address, 2 the customer's
-- delivery address, 3 further delivery addresses.
CREATE TABLE adr__Ewid (
  adr_Id INT NOT NULL PRIMARY KEY,
  adr_IdObiektu INT NOT NULL,
  adr_TypAdresu INT NOT NULL,
  adr_Nazwa VARCHAR(50) NOT NULL DEFAULT '',
  adr_NazwaPelna VARCHAR(255) NOT NULL DEFAULT '',
  adr_Ulica VARCHAR(60) NOT NULL DEFAULT '',
  adr_Kod VARCHAR(10) NOT NULL DEFAULT '',
  adr_Miejscowosc VARCHAR(40) NOT NULL DEFAULT '',
  adr_IdPanstwo INT NULL,
  adr_IdWojewodztwo INT NULL,
  adr_NIP VARCHAR(20) NOT NULL DEFAULT '',
  adr_Telefon VARCHAR(35) NOT NULL DEFAULT '',
  adr_Domyslny TINYINT(1) NOT NULL DEFAULT 0,
  KEY ix_adr_IdObiektu (adr_IdObiektu, adr_TypAdresu)
);

-- Versions of addresses: a new row each time an address is saved with changed data
CREATE TABLE adr_Historia (
  adrh_Id INT NOT NULL PRIMARY KEY,
  adrh_IdAdresu INT NOT NULL,
  adrh_Nazwa VARCHAR(50) NOT NULL DEFAULT '',
  adrh_NazwaPelna VARCHAR(255) NOT NULL DEFAULT '',
  adrh_Ulica VARCHAR(60) NOT NULL DEFAULT '',
  adrh_Kod VARCHAR(10) NOT NULL DEFAULT '',
  adrh_Miejscowosc VARCHAR(40) NOT NULL DEFAULT '',
  adrh_IdPanstwo INT NULL,
  adrh_NIP VARCHAR(20) NOT NULL DEFAULT '',
  KEY ix_adrh_IdAdresu (adrh_IdAdresu)
);

CREATE TABLE tel__Ewid (
  tel_Id INT NOT NULL PRIMARY KEY,
  tel_IdObiektu INT NOT NULL,
  tel_Numer VARCHAR(35) NOT NULL
);

-- Returnable packaging: adding the product to a document adds its packaging as the next position
CREATE TABLE tw_OpakowanieZwrotne (
  toz_IdTowar INT NOT NULL PRIMARY KEY,
  toz_IdOpakowania INT NOT NULL
);

-- Documents. dok_Typ: 2 FS, 21 PA/PAi, 16 ZK, 11 WZ/WZv; dok_Podtyp 1 for PAi and WZv. dok_Nr counts per
-- kind and year of dok_DataWyst. dok_Status: 0 without reservation, 1 reserved.
CREATE TABLE dok__Dokument (
  dok_Id INT NOT NULL PRIMARY KEY,
  dok_Typ INT NOT NULL DEFAULT 0,
  dok_Podtyp INT NOT NULL DEFAULT 0,
  dok_Nr INT NOT NULL DEFAULT 0,
  dok_NrPelny VARCHAR(30) NOT NULL DEFAULT '',
  dok_NrPelnyOryg VARCHAR(30) NULL,
  dok_Podtytul VARCHAR(50) NULL,
  dok_MagId INT NOT NULL DEFAULT 0,
  dok_DataWyst DATETIME NULL,
  dok_DataSprzedazy DATETIME NULL,
  dok_DataOtrzymania DATETIME NULL,
  dok_DataZakonczenia DATETIME NULL,
  dok_PlatnikId INT NULL,
  dok_OdbiorcaId INT NULL,
  dok_KatId INT NULL,
  dok_AdresDostawyId INT NULL,
  dok_Status INT NOT NULL DEFAULT 0,
  dok_Rezerwacja TINYINT(1) NOT NULL DEFAULT 0,
  dok_SkutekMagazynowy TINYINT(1) NOT NULL DEFAULT 1,
  dok_Uwagi VARCHAR(500) NOT NULL DEFAULT '',
  dok_Waluta VARCHAR(3) NOT NULL DEFAULT 'PLN',
  dok_LiczonyOdCenBrutto TINYINT(1) NOT NULL DEFAULT 0,
  dok_WartNetto DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_WartBrutto DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_PlatGotowka DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_PlatPrzelew DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_PlatKartaId INT NULL,
  dok_PlatKarta DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_PlatKredytId INT NULL,
  dok_PlatKredyt DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_PlatRatyId INT NULL,
  dok_PlatRaty DECIMAL(19,2) NOT NULL DEFAULT 0,
  dok_FlagaId INT NULL,
  KEY ix_dok_Typ (dok_Typ, dok_MagId)
);

-- Positions. ob_TowId NULL for a one-off service (ob_UslJednNazwa). Prices: before discount
-- (ob_CenaNettoPrzed, ob_CenaBruttoPrzed) and after it (ob_CenaNetto, ob_CenaBrutto); ob_Rabat in %.
CREATE TABLE dok_Pozycja (
  ob_Id INT NOT NULL PRIMARY KEY,
  ob_DokId INT NOT NULL,
  ob_Lp INT NOT NULL DEFAULT 0,
  ob_TowId INT NULL,
  ob_UslJednNazwa VARCHAR(50) NULL,
  ob_Opis VARCHAR(255) NOT NULL DEFAULT '',
  ob_Ilosc DECIMAL(19,4) NOT NULL DEFAULT 0,
  ob_VatId INT NOT NULL DEFAULT 0,
  ob_CenaNettoPrzed DECIMAL(19,4) NOT NULL DEFAULT 0,
  ob_CenaBruttoPrzed DECIMAL(19,4) NOT NULL DEFAULT 0,
  ob_CenaNetto DECIMAL(19,4) NOT NULL DEFAULT 0,
  ob_CenaBrutto DECIMAL(19,4) NOT NULL DEFAULT 0,
  ob_Rabat DECIMAL(10,4) NOT NULL DEFAULT 0,
  ob_WartNetto DECIMAL(19,2) NOT NULL DEFAULT 0,
  ob_WartBrutto DECIMAL(19,2) NOT NULL DEFAULT 0,
  KEY ix_ob_DokId (ob_DokId)
);
