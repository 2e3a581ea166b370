-- Schéma de la base FICHSUP (fichsup.mdb), créée à la première ouverture
CREATE TABLE Config (FINESS TEXT, Periode TEXT, Annee TEXT, STC TEXT, ListFicSTC TEXT, ListFicNonSTC TEXT, PathEpop TEXT);
INSERT INTO Config VALUES ('310000001', '03', '2026', '1', 'urg;cnx;urc;exc;mau;mae;atu;ftn;ffm;ivg;dmi;mon;seh;ald', 'urg;cnx;urc;exc;mau;mae;atu;ftn;ffm;ivg;dmi;mon;seh;ald', '');
