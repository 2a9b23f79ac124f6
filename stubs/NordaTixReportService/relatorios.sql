-- Data of the report stand-in (stubs/NordaTixReportService): run at start into its own in-memory SQLite
-- database, on which api/Relatorio/retornaConsulta runs the QuerySQL it is sent. Made-up values.
CREATE TABLE produtos (codigo INTEGER PRIMARY KEY, descricao TEXT NOT NULL, preco REAL NOT NULL);
CREATE TABLE vendas (id INTEGER PRIMARY KEY, data TEXT NOT NULL, vendedor TEXT);
CREATE TABLE vendas_itens (venda INTEGER NOT NULL REFERENCES vendas (id), produto INTEGER NOT NULL REFERENCES produtos (codigo),
	quantidade REAL NOT NULL, valor REAL NOT NULL);

INSERT INTO produtos VALUES (1, 'Pão francês', 0.75), (2, 'Café expresso', 5.50), (3, 'Queijo minas (kg)', 42.90), (4, 'Suco de laranja', 8.00);
INSERT INTO vendas VALUES (1, '2024-05-02 08:15', 'Ana'), (2, '2024-05-02 09:40', 'Bruno'), (3, '2024-05-03 17:05', NULL);
INSERT INTO vendas_itens VALUES (1, 1, 10, 7.50), (1, 2, 2, 11.00), (2, 3, 0.35, 15.02), (2, 2, 1, 5.50), (3, 4, 3, 24.00), (3, 1, 6, 4.50);
