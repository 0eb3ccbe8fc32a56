-- The example's data: one article with IVA 16 % sold by the piece, and a cashier who may give up to 10 % discount.
DELETE FROM tblImpuestos WHERE COD_IMP = 1;
INSERT INTO tblImpuestos (COD_IMP, DES_IMP, POR_IMP) VALUES (1, 'IVA', 16);
DELETE FROM tblCatArticulos WHERE COD1_ART = 'EJ-001';
INSERT INTO tblCatArticulos (COD1_ART, DES1_ART, COD_IMP, EXI_ACT) VALUES ('EJ-001', 'LECHE ENTERA 1 L', 1, 40);
DELETE FROM tblUndCosPreArt WHERE COD1_ART = 'EJ-001';
INSERT INTO tblUndCosPreArt (COD1_ART, COD_UND, EQV_UND, PRE_UND, PRE_IVA) VALUES ('EJ-001', 'PZA', 1, 25, 29);
DELETE FROM tblUsuarios WHERE COD_USU = 'CAJA1';
INSERT INTO tblUsuarios (COD_USU, NOM_USU, MAX_DES) VALUES ('CAJA1', 'CAJERO', 10);
