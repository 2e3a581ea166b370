/*
 * Stand-in for the two Win32 profile functions of kernel32 that ePOP.IniFile calls through
 * DllImport("kernel32"): GetPrivateProfileStringA and WritePrivateProfileStringA, reading and
 * writing "[section]" / "key=value" INI files. Built by fichsup.csproj into libkernel32.so beside
 * fichsup.exe, where Mono finds it. Paths written with backslashes are read with slashes.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <ctype.h>

#define LIGNE_MAX 4096

static char *chemin_unix(const char *chemin)
{
	char *s = strdup(chemin), *p;
	for (p = s; *p; p++)
		if (*p == '\\')
			*p = '/';
	return s;
}

static char *sans_blancs(char *s)
{
	char *fin;
	while (isspace((unsigned char)*s))
		s++;
	fin = s + strlen(s);
	while (fin > s && isspace((unsigned char)fin[-1]))
		*--fin = '\0';
	return s;
}

/* 1 si la ligne ouvre la section, 0 si elle en ouvre une autre, -1 si ce n'est pas une section */
static int est_section(char *ligne, const char *section)
{
	char *s = sans_blancs(ligne), *fin;
	if (*s != '[' || (fin = strchr(s, ']')) == NULL)
		return -1;
	*fin = '\0';
	return strcasecmp(sans_blancs(s + 1), section) == 0;
}

/* Valeur de la clé si la ligne est "cle=valeur", NULL sinon */
static char *valeur_cle(char *ligne, const char *cle)
{
	char *egal = strchr(ligne, '=');
	if (egal == NULL)
		return NULL;
	*egal = '\0';
	if (strcasecmp(sans_blancs(ligne), cle) != 0)
		return NULL;
	return sans_blancs(egal + 1);
}

int32_t GetPrivateProfileString(const char *section, const char *cle, const char *defaut, char *retour, int32_t taille, const char *fichier)
{
	char ligne[LIGNE_MAX], *chemin = chemin_unix(fichier), *valeur;
	const char *resultat = defaut ? defaut : "";
	int dans_section = 0, s;
	FILE *f = fopen(chemin, "r");
	free(chemin);
	if (f != NULL)
	{
		while (fgets(ligne, sizeof ligne, f) != NULL)
		{
			if ((s = est_section(ligne, section)) >= 0)
				dans_section = s;
			else if (dans_section && (valeur = valeur_cle(ligne, cle)) != NULL)
			{
				resultat = valeur;
				break;
			}
		}
	}
	if (taille > 0)
	{
		strncpy(retour, resultat, taille - 1);
		retour[taille - 1] = '\0';
	}
	if (f != NULL)
		fclose(f);
	return (int32_t)strlen(retour);
}

int64_t WritePrivateProfileString(const char *section, const char *cle, const char *valeur, const char *fichier)
{
	char *chemin = chemin_unix(fichier), ligne[LIGNE_MAX], copie[LIGNE_MAX];
	char *contenu = calloc(1, 1);
	size_t longueur = 0;
	int dans_section = 0, section_vue = 0, ecrit = 0, s;
	FILE *f = fopen(chemin, "r");

#define AJOUTER(texte) do { size_t n = strlen(texte); contenu = realloc(contenu, longueur + n + 1); memcpy(contenu + longueur, texte, n + 1); longueur += n; } while (0)
	if (f != NULL)
	{
		while (fgets(ligne, sizeof ligne, f) != NULL)
		{
			strcpy(copie, ligne);
			if ((s = est_section(copie, section)) >= 0)
			{
				if (dans_section && !ecrit)
				{
					AJOUTER(cle); AJOUTER("="); AJOUTER(valeur); AJOUTER("\n");
					ecrit = 1;
				}
				dans_section = s;
				section_vue |= s;
			}
			else if (dans_section && valeur_cle(copie, cle) != NULL)
			{
				if (!ecrit)
				{
					AJOUTER(cle); AJOUTER("="); AJOUTER(valeur); AJOUTER("\n");
					ecrit = 1;
				}
				continue;
			}
			AJOUTER(ligne);
		}
		fclose(f);
	}
	if (!ecrit)
	{
		if (longueur > 0 && contenu[longueur - 1] != '\n')
			AJOUTER("\n");
		if (!section_vue)
		{
			AJOUTER("["); AJOUTER(section); AJOUTER("]\n");
		}
		AJOUTER(cle); AJOUTER("="); AJOUTER(valeur); AJOUTER("\n");
	}
	f = fopen(chemin, "w");
	free(chemin);
	if (f == NULL)
	{
		free(contenu);
		return 0;
	}
	fputs(contenu, f);
	fclose(f);
	free(contenu);
	return 1;
}
