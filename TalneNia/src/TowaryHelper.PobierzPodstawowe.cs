/*
 * Builds a LinkerProductBase from a product record that TwManager loads by id, copying its kind,
 * symbol, name, unit, prices, barcode, supplier symbol and VAT rate. Failures to read the sell
 * price or VAT rate are reported through Worker, and the partly filled product is still returned.
 */
using InsERT;
using LinkerObjects;
using System;
using System.Linq;
using Towar = LinkerObjects.LinkerProductBase;

namespace TalneNia
{
	public partial class TowaryHelper
	{
		public Towar PobierzPodstawowe(int idTwSGT)
		{
			if (TwManager.Istnieje(idTwSGT))
			{
				Towar t = new Towar();
				InsERT.Towar tw = TwManager.Wczytaj(idTwSGT);
				// Rodzaj values other than 1, 2, 4 or 8 leave Type at Towar's default.
				if (tw.Rodzaj == 1)
				{
					t.Type = ProductType.Simple;
				}
				else if (tw.Rodzaj == 2)
				{
					t.Type = ProductType.Variant;
				}
				else if (tw.Rodzaj == 4)
				{
					t.Type = ProductType.Set;
				}
				else if (tw.Rodzaj == 8)
				{
					t.Type = ProductType.SetVariant;
				}
				t.Reference = tw.Symbol;
				t.Name = tw.Nazwa;
				t.DescriptionShort = tw.Opis;
				t.Unity = tw.SprzedazJm;
				t.PriceBuy = tw.CenaKartotekowa;

				// Cena sprzedaży
				try
				{
					// The price level number comes from shared settings, so every product is read
					// at the same configured sell level, and only the net amount is kept.
					TwCena c = tw.Ceny.Wczytaj(SGTHelper.Ustawienia.PoziomCenSprzedazy.Numer);
					t.PriceSell = c.Netto;
				}
				catch (Exception e)
				{
					Worker?.ReportProgress(-1, new WiadomoscLoga($"Błąd przy pobieraniu ceny sprzedaży [{tw.Symbol}] {tw.Nazwa}: {e.Message}", ERodzajInfo.Blad));
				}

				// Empty database fields come back as DBNull, so the barcode and supplier symbol
				// are copied only when present.
				if (!DBNull.Value.Equals(tw.KodyKreskowe.Podstawowy))
				{
					t.BarCodes.Add(tw.KodyKreskowe.Podstawowy);
				}

				if (!DBNull.Value.Equals(tw.SymbolUDostawcy))
				{
					t.SupplierReference = tw.SymbolUDostawcy;
				}

				try
				{
					// Failing to find the VAT id leaves TaxRate unset and is logged.
					StawkaVAT vat = SGTHelper.StawkiVAT().Where(s => s.ID == tw.SprzedazVatId).First();
					t.TaxRate = vat.Stawka;
				}
				catch (Exception e)
				{
					Worker?.ReportProgress(-1, new WiadomoscLoga($"Błąd przy pobieraniu stawki VAT [{tw.Symbol}] {tw.Nazwa}: {e.Message}", ERodzajInfo.Blad));
				}

				return t;
			}
			else
			{
				// An unknown id is an error for the caller, unlike price and VAT failures, which
				// are only logged.
				throw new Exception($"Towar o ID={idTwSGT} nie istnieje w Subiekcie");
			}
		}
	}
}
