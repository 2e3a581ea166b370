using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Pilotage des fenêtres modales ouvertes par une action : chaque boîte de message est fermée
	/// (réponse Oui) et son texte relevé, chaque autre fenêtre est passée à la réponse suivante puis
	/// fermée si elle est restée ouverte (au-delà des réponses, les fenêtres sont laissées)
	/// </summary>
	internal static class Ecrans
	{
		public static List<string> Piloter(Action action, params Action<Form>[] tReponses)
		{
			return Piloter(action, DialogResult.Yes, tReponses);
		}

		/// <param name="drOuiNon">réponse aux boîtes de message Oui/Non</param>
		public static List<string> Piloter(Action action, DialogResult drOuiNon, params Action<Form>[] tReponses)
		{
			List<string> lMessages = new List<string>();
			List<Exception> lErreurs = new List<Exception>();
			Queue<Action<Form>> qReponses = new Queue<Action<Form>>(tReponses);
			HashSet<Form> hsVues = new HashSet<Form>();
			foreach (Form f in Application.OpenForms)
				hsVues.Add(f);
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form f in new List<Form>(EnumererFenetres()))
				{
					if (hsVues.Contains(f) || !f.Visible)
						continue;
					hsVues.Add(f);
					if (f.GetType().Name == "MessageBoxForm")
					{
						lMessages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
						f.DialogResult = f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f).ToString().StartsWith("YesNo") ? drOuiNon : DialogResult.OK;
					}
					else if (qReponses.Count > 0)
					{
						// hors du Tick : les boîtes de message ouvertes par la réponse sont alors traitées
						Action<Form> reponse = qReponses.Dequeue();
						Form fenetre = f;
						f.BeginInvoke((MethodInvoker)delegate
						{
							try
							{
								reponse(fenetre);
							}
							catch (Exception e)
							{
								lErreurs.Add(e);
							}
							if (fenetre.Visible && fenetre.DialogResult == DialogResult.None)
								fenetre.DialogResult = DialogResult.Cancel;
						});
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
			}
			if (lErreurs.Count > 0)
				throw new AggregateException("Réponse en échec", lErreurs);
			Assert.Empty(qReponses);
			return lMessages;
		}

		private static IEnumerable<Form> EnumererFenetres()
		{
			foreach (Form f in Application.OpenForms)
				yield return f;
		}

		/// <summary>
		/// Contrôle d'une fenêtre par son nom
		/// </summary>
		public static T Ctrl<T>(Control c, string sNom) where T : Control
		{
			return (T)c.Controls.Find(sNom, true)[0];
		}

		/// <summary>
		/// Remplit les champs "nom=valeur" (zone de texte ou valeur de liste) et clique sur btnOK
		/// </summary>
		public static Action<Form> Saisir(params string[] tChamps)
		{
			return delegate (Form f)
			{
				foreach (string sChamp in tChamps)
				{
					string[] t = sChamp.Split(new[] { '=' }, 2);
					Control c = Ctrl<Control>(f, t[0]);
					if (c is ComboBox)
						((ComboBox)c).SelectedValue = t[1];
					else
						c.Text = t[1];
				}
				Ctrl<Button>(f, "btnOK").PerformClick();
			};
		}

		/// <summary>
		/// Menu d'une fenêtre par son texte
		/// </summary>
		public static MenuItem Menu(Form f, string sTexte)
		{
			return f.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == sTexte);
		}

		/// <summary>
		/// Elément d'un menu par le début de son texte
		/// </summary>
		public static MenuItem Element(Form f, string sMenu, string sDebut)
		{
			return Menu(f, sMenu).MenuItems.Cast<MenuItem>().Single(m => m.Text.StartsWith(sDebut));
		}

		public static void Cliquer(Control c)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Sortie du contrôle (événement Leave)
		/// </summary>
		public static void Quitter(Control c)
		{
			typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
		}
	}
}
