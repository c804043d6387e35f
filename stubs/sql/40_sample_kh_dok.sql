-- Stand-in for the ERP's SQL Server database (MariaDB): sample customers (a company with NIP, a
-- private person, a blocked one), their addresses and one saved ZK with two positions.

INSERT INTO kh__Kontrahent (kh_Id, kh_Symbol, kh_Typ, kh_Osoba, kh_Imie, kh_Nazwisko, kh_EMail, kh_Zablokowany, kh_IdGrupa, kh_IdFormaP, kh_AdresDostawy) VALUES
  (1, 'HURT-01', 0, 0, '', '', 'biuro@hurtownia-przyklad.pl', 0, 1, 2, 0),
  (2, 'KOWALSKI', 0, 1, 'Jan', 'Kowalski', 'jan.kowalski@example.com', 0, 1, NULL, 0),
  (3, 'ZABLOK-01', 0, 0, '', '', 'zablokowany@example.com', 1, NULL, NULL, 0);

INSERT INTO adr__Ewid (adr_Id, adr_IdObiektu, adr_TypAdresu, adr_Nazwa, adr_NazwaPelna, adr_Ulica, adr_Kod, adr_Miejscowosc, adr_IdPanstwo, adr_NIP, adr_Telefon, adr_Domyslny) VALUES
  (1, 1, 1, 'Hurtownia Przykład', 'Hurtownia Przykład Sp. z o.o.', 'ul. Długa 5', '00-001', 'Warszawa', 1, '525-000-11-22', '', 0),
  (2, 2, 1, 'Jan Kowalski', 'Jan Kowalski', 'ul. Polna 3', '30-001', 'Kraków', 1, '', '', 0),
  (3, 3, 1, 'Firma Zablokowana', 'Firma Zablokowana', 'ul. Krótka 1', '60-001', 'Poznań', 1, '', '', 0),
  (4, 2, 3, 'Jan Kowalski', '', 'ul. Leśna 7', '31-100', 'Kraków', 1, '', '600100200', 1);
INSERT INTO adr_Historia (adrh_Id, adrh_IdAdresu, adrh_Nazwa, adrh_NazwaPelna, adrh_Ulica, adrh_Kod, adrh_Miejscowosc, adrh_IdPanstwo, adrh_NIP) VALUES
  (1, 1, 'Hurtownia Przykład', 'Hurtownia Przykład Sp. z o.o.', 'ul. Długa 5', '00-001', 'Warszawa', 1, '525-000-11-22'),
  (2, 2, 'Jan Kowalski', 'Jan Kowalski', 'ul. Polna 3', '30-001', 'Kraków', 1, ''),
  (3, 3, 'Firma Zablokowana', 'Firma Zablokowana', 'ul. Krótka 1', '60-001', 'Poznań', 1, ''),
  (4, 4, 'Jan Kowalski', '', 'ul. Leśna 7', '31-100', 'Kraków', 1, '');
INSERT INTO tel__Ewid (tel_Id, tel_IdObiektu, tel_Numer) VALUES (1, 2, '600100200');

-- ZK of Jan Kowalski: 2 x KUBEK-01 at 24.60 and 1 x KOSZ-01 at 50.00 gross, to be delivered to ul. Leśna 7
INSERT INTO dok__Dokument (dok_Id, dok_Typ, dok_Podtyp, dok_Nr, dok_NrPelny, dok_NrPelnyOryg, dok_Podtytul, dok_MagId, dok_DataWyst,
  dok_DataOtrzymania, dok_DataZakonczenia, dok_PlatnikId, dok_OdbiorcaId, dok_KatId, dok_AdresDostawyId, dok_Status, dok_Rezerwacja,
  dok_Uwagi, dok_Waluta, dok_LiczonyOdCenBrutto, dok_WartNetto, dok_WartBrutto, dok_PlatPrzelew, dok_FlagaId) VALUES
  (1, 16, 0, 1, 'ZK 1/2026', '1001 ZAM/2026/0001', '1001', 1, '2026-12-01 00:00:00', '2026-12-01 00:00:00', '2026-12-01 00:00:00',
   2, 2, 3, 4, 0, 0, 'Proszę o szybką wysyłkę', 'PLN', 1, 80.65, 99.20, 99.20, 2);
INSERT INTO dok_Pozycja (ob_Id, ob_DokId, ob_Lp, ob_TowId, ob_Ilosc, ob_VatId, ob_CenaNettoPrzed, ob_CenaBruttoPrzed, ob_CenaNetto, ob_CenaBrutto,
  ob_WartNetto, ob_WartBrutto) VALUES
  (1, 1, 1, 1, 2, 100, 20.00, 24.60, 20.00, 24.60, 40.00, 49.20),
  (2, 1, 2, 2, 1, 100, 40.65, 50.00, 40.65, 50.00, 40.65, 50.00);

INSERT INTO ins_ident (ido_nazwa, ido_wartosc) VALUES
  ('kh__Kontrahent', 4), ('adr__Ewid', 5), ('adr_Historia', 5), ('tel__Ewid', 2), ('dok__Dokument', 2), ('dok_Pozycja', 3);
