-- Stand-in for the ERP's SQL Server database (MariaDB): a small sample company (dictionaries,
-- parameters, id counters and a few products). Customers and documents are in 40_sample_kh_dok.sql.

INSERT INTO pd_Podmiot (pd_Id, pd_Nazwa, pd_NIP) VALUES (1, 'Sklep Przykładowy Sp. z o.o.', '123-456-32-18');
INSERT INTO pd_Operator (op_Id, op_Login, op_Haslo) VALUES (1, 'Szef', '');
INSERT INTO pd_Licencja (lic_Id, lic_Produkt) VALUES (1, 'Subiekt GT');

INSERT INTO sl_StawkaVAT (vat_Id, vat_Nazwa, vat_Stawka, vat_Symbol) VALUES
  (100, '23%', 23.00, '23'), (101, '8%', 8.00, '8'), (102, '5%', 5.00, '5'), (103, '0%', 0.00, '0');
INSERT INTO sl_Magazyn (mag_Id, mag_Symbol, mag_Nazwa, mag_Glowny) VALUES (1, 'MAG', 'Magazyn główny', 1);
INSERT INTO sl_Panstwo (pa_Id, pa_Nazwa, pa_KodPanstwaUE, pa_CzlonekUE) VALUES
  (1, 'POLSKA', 'PL', 1), (2, 'NIEMCY', 'DE', 1);
INSERT INTO sl_Waluta (wal_Symbol, wal_Nazwa) VALUES ('PLN', 'złoty polski'), ('EUR', 'euro');
-- fp_Typ: 0 kredyt kupiecki (z terminem), 1 karta, 3 raty
INSERT INTO sl_FormaPlatnosci (fp_Id, fp_Nazwa, fp_Termin, fp_Typ) VALUES
  (1, 'Przelew 7 dni', 7, 0), (2, 'Przelew 14 dni', 14, 0), (3, 'Karta płatnicza', 0, 1), (4, 'Raty', 0, 3);
INSERT INTO sl_Kategoria (kat_Id, kat_Nazwa) VALUES (1, 'Sprzedaż'), (2, 'Sprzedaż internetowa'), (3, 'Zamówienie od klienta');
INSERT INTO sl_GrupaKh (grk_Id, grk_Nazwa) VALUES (1, 'Klienci sklepu internetowego');
INSERT INTO rb__RachBankowy (rb_Id, rb_Nazwa, rb_Numer, rb_IdWaluty, rb_Podstawowy, rb_TypObiektu, rb_IdObiektu) VALUES
  (1, 'Rachunek podstawowy', '12 1020 1026 0000 0402 0000 1234', 'PLN', 1, 0, NULL);

INSERT INTO fl_Grupy (flp_Id, flp_Nazwa) VALUES (1, 'Zamówienia od klientów'), (2, 'Kontrahenci');
INSERT INTO fl__Flagi (flg_Id, flg_Numer, flg_Text, flg_IdGrupy, flg_Domyslna) VALUES
  (1, 1, 'Nowe', 1, 1), (2, 2, 'W realizacji', 1, 0), (3, 3, 'Wysłane', 1, 0), (4, 1, 'Stały klient', 2, 0);

INSERT INTO tw_Parametr (twp_Id, twp_SymbolAuto, twp_Nazwa1, twp_Nazwa2, twp_Nazwa3, twp_Nazwa4, twp_Nazwa5, twp_Nazwa6,
  twp_Nazwa7, twp_Nazwa8, twp_NazwaCeny1, twp_NazwaCeny2, twp_NazwaCeny3, twp_NazwaCeny4, twp_NazwaCeny5, twp_NazwaCeny6,
  twp_NazwaCeny7, twp_NazwaCeny8, twp_NazwaCeny9, twp_NazwaCeny10) VALUES
  (1, 0, 'Kolor', 'Materiał', 'Pole 3', 'Pole 4', 'Pole 5', 'Pole 6', 'Pole 7', 'Pole 8',
   'Detaliczna', 'Hurtowa', 'Specjalna', 'Cena 4', 'Cena 5', 'Cena 6', 'Cena 7', 'Cena 8', 'Cena 9', 'Cena 10');
INSERT INTO kh_Parametr (khp_Id, khp_SymbolAuto) VALUES (1, 0);

INSERT INTO sl_GrupaTw (grt_Id, grt_Nazwa) VALUES (1, 'Podstawowa'), (2, 'Odzież');
INSERT INTO sl_CechaTw (ctw_Id, ctw_Nazwa) VALUES (1, 'Kolor:biały'), (2, 'Rozmiar:M');
INSERT INTO sl_ModelTw (mdt_Id, mdt_Nazwa) VALUES (1, 'KOSZULKA');

-- Products: two for the shop, a carrier service and a blocked product
INSERT INTO tw__Towar (tw_Id, tw_Rodzaj, tw_Symbol, tw_Nazwa, tw_Opis, tw_PodstKodKresk, tw_JednMiary, tw_IdVatSp, tw_IdGrupa,
  tw_CenaKartotekowa, tw_Masa, tw_SklepInternet, tw_Zablokowany, tw_Pole1, tw_Pole2) VALUES
  (1, 1, 'KUBEK-01', 'Kubek ceramiczny biały', 'Kubek 300 ml', '5901234123457', 'szt.', 100, 1, 9.50, 0.35, 1, 0, 'biały', 'ceramika'),
  (2, 1, 'KOSZ-01', 'Koszulka bawełniana M', 'Koszulka z bawełny, rozmiar M', '5901234123464', 'szt.', 100, 2, 18.00, 0.20, 1, 0, 'biały', 'bawełna'),
  (3, 2, 'TRANSPORT', 'Kurier', 'Usługa transportowa (kurier)', NULL, 'usł.', 100, 1, NULL, NULL, 0, 0, '', ''),
  (4, 1, 'STARY-01', 'Kubek wycofany', 'Kubek wycofany ze sprzedaży', '5901234123471', 'szt.', 100, 1, 8.00, 0.30, 1, 1, '', '');
INSERT INTO tw_Cena (tc_IdTowar, tc_CenaNetto1, tc_CenaNetto2, tc_CenaBrutto1, tc_CenaBrutto2) VALUES
  (1, 20.00, 17.00, 24.60, 20.91), (2, 40.65, 35.00, 50.00, 43.05), (3, 12.20, NULL, 15.01, NULL), (4, 10.00, NULL, 12.30, NULL);
INSERT INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES (1, 1, 15, 0), (2, 1, 8, 0), (4, 1, 0, 0);
INSERT INTO tw_CechaTw (cht_Id, cht_IdTowar, cht_IdCecha) VALUES (1, 1, 1), (2, 2, 1), (3, 2, 2);
INSERT INTO sl_ModelTowar (mtw_IdTowar, mtw_IdModel) VALUES (2, 1);
INSERT INTO tw_ZmianaTw (twz_TowarId, twz_CzasModyf) VALUES
  (1, '2026-01-05 10:00:00'), (2, '2026-01-05 10:05:00'), (3, '2026-01-05 10:10:00'), (4, '2026-01-05 10:15:00');

-- Next free ids (customers and documents: 40_sample_kh_dok.sql)
INSERT INTO ins_ident (ido_nazwa, ido_wartosc) VALUES
  ('fl__Flagi', 5), ('sl_CechaTw', 3), ('sl_GrupaTw', 3), ('sl_ModelTw', 2), ('tw__Towar', 5), ('tw_CechaTw', 4),
  ('tw_Zdjecie', 1);
