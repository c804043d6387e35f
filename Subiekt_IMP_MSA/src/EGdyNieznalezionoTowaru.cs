/*
 * Defines a fixed set of three options, each with a numeric Id and a display name that ToString
 * returns.
 */
using System.Collections.Generic;

namespace Subiekt_IMP_MSA
{
		public sealed class EGdyNieznalezionoTowaru
		{
			public readonly string Nazwa;
			public readonly int Id;
			public EGdyNieznalezionoTowaru(int id, string nazwa)
			{
				Id = id;
				Nazwa = nazwa;
			}
			public override string ToString() => Nazwa;
			public static readonly EGdyNieznalezionoTowaru Blad = new EGdyNieznalezionoTowaru(1, "Przerwij");
			public static readonly EGdyNieznalezionoTowaru DodajJakoJednorazowa = new EGdyNieznalezionoTowaru(2, "Dodaj jako usługę jednorazową");
			public static readonly EGdyNieznalezionoTowaru Importuj = new EGdyNieznalezionoTowaru(3, "Dodaj automatycznie");
			/// <summary>
			/// Builds a new list on each call, ordered by Id from 1 to 3, so a caller can change it
			/// without affecting others.
			/// </summary>
			public static List<EGdyNieznalezionoTowaru> Wszystkie() => new List<EGdyNieznalezionoTowaru>() { Blad, DodajJakoJednorazowa, Importuj };
		}
}
