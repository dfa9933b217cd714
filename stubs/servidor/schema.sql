-- Stand-in of the company's API server: schema of empresa_db (the columns the app's SQL names; no rows).
CREATE DATABASE IF NOT EXISTS empresa_db CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE empresa_db;

CREATE TABLE IF NOT EXISTS empresa (
  RUC          VARCHAR(20)   NOT NULL DEFAULT '',
  RazaoSocial  VARCHAR(100)  NOT NULL DEFAULT '',
  NomeFantasia VARCHAR(100)  NOT NULL DEFAULT '',
  CEP          BIGINT        NOT NULL DEFAULT 0,
  Endereco     VARCHAR(100)  NOT NULL DEFAULT '',
  Numero       VARCHAR(20)   NOT NULL DEFAULT '',
  Complemento  VARCHAR(60)   NOT NULL DEFAULT '',
  Bairro       VARCHAR(60)   NOT NULL DEFAULT '',
  Cidade       VARCHAR(60)   NOT NULL DEFAULT '',
  Departamento VARCHAR(60)   NOT NULL DEFAULT '',
  Telefones    VARCHAR(60)   NOT NULL DEFAULT '',
  EMail        VARCHAR(100)  NOT NULL DEFAULT '',
  Site         VARCHAR(100)  NOT NULL DEFAULT '',
  IVA          DECIMAL(15,2) NOT NULL DEFAULT 11  -- divisor: IVA = total / IVA
);

CREATE TABLE IF NOT EXISTS clientes (
  Cliente      BIGINT        NOT NULL PRIMARY KEY,
  RUC          VARCHAR(20)   NOT NULL DEFAULT '',
  RazaoSocial  VARCHAR(100)  NOT NULL DEFAULT '',
  NomeFantasia VARCHAR(100)  NOT NULL DEFAULT '',
  CEP          BIGINT        NOT NULL DEFAULT 0,
  Endereco     VARCHAR(100)  NOT NULL DEFAULT '',
  Numero       VARCHAR(20)   NOT NULL DEFAULT '',
  Complemento  VARCHAR(60)   NOT NULL DEFAULT '',
  Bairro       VARCHAR(60)   NOT NULL DEFAULT '',
  Cidade       VARCHAR(60)   NOT NULL DEFAULT '',
  Departamento VARCHAR(60)   NOT NULL DEFAULT '',
  Telefones    VARCHAR(60)   NOT NULL DEFAULT '',
  EMail        VARCHAR(100)  NOT NULL DEFAULT '',
  Site         VARCHAR(100)  NOT NULL DEFAULT '',
  Bloqueado    BOOLEAN       NOT NULL DEFAULT FALSE,
  DataCadastro DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Credito      BOOLEAN       NOT NULL DEFAULT FALSE
);

CREATE TABLE IF NOT EXISTS produtos (
  Produto        BIGINT        NOT NULL PRIMARY KEY,
  Grupo          BIGINT        NOT NULL DEFAULT 0,
  Descricao      VARCHAR(120)  NOT NULL DEFAULT '',
  Unidade        VARCHAR(10)   NOT NULL DEFAULT 'UN',
  PrecoVarejo    DECIMAL(15,2) NOT NULL DEFAULT 0,
  PrecoCusto     DECIMAL(15,2) NOT NULL DEFAULT 0,
  Estoque        DECIMAL(15,3) NOT NULL DEFAULT 0,
  Validade       INT           NOT NULL DEFAULT 0,
  PrecoAtacado   DECIMAL(15,2) NOT NULL DEFAULT 0,
  CodAlternativo VARCHAR(40)   NOT NULL DEFAULT '',
  Inativo        BOOLEAN       NOT NULL DEFAULT FALSE,
  Balanca        BOOLEAN       NOT NULL DEFAULT FALSE,
  CodBalanca     BIGINT        NOT NULL DEFAULT 0,   -- the app does long.Parse on it
  Cadastro       DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Alteracao      DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS vendas (
  Controle      BIGINT        NOT NULL PRIMARY KEY,
  Terminal      INT           NOT NULL DEFAULT 0,
  Cliente       BIGINT        NOT NULL DEFAULT 0,
  Data          DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Nota          VARCHAR(40)   NOT NULL DEFAULT '',
  ValorTotal    DECIMAL(15,2) NOT NULL DEFAULT 0,
  Desconto      DECIMAL(15,2) NOT NULL DEFAULT 0,
  Acrescimo     DECIMAL(15,2) NOT NULL DEFAULT 0,
  VlrMercadoria DECIMAL(15,2) NOT NULL DEFAULT 0,
  Obs           VARCHAR(255)  NOT NULL DEFAULT '',
  Frete         DECIMAL(15,2) NOT NULL DEFAULT 0,
  Vendedor      INT           NOT NULL DEFAULT 0,
  Separador     INT           NOT NULL DEFAULT 0,
  Entrega       DATETIME      NULL DEFAULT NULL,
  UID           VARCHAR(60)   NOT NULL DEFAULT '',
  Pedido        VARCHAR(40)   NOT NULL DEFAULT '',
  Troco         DECIMAL(15,2) NOT NULL DEFAULT 0,
  Responsavel   VARCHAR(100)  NOT NULL DEFAULT '',
  RUC           VARCHAR(20)   NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS vendasitens (
  Controle    BIGINT        NOT NULL,
  Terminal    INT           NOT NULL DEFAULT 0,
  ItemNo      INT           NOT NULL,
  Produto     BIGINT        NOT NULL DEFAULT 0,
  Qtde        DECIMAL(15,3) NOT NULL DEFAULT 0,
  VlrUnitario DECIMAL(15,2) NOT NULL DEFAULT 0,
  VlrTotal    DECIMAL(15,2) NOT NULL DEFAULT 0,
  Desconto    DECIMAL(15,2) NOT NULL DEFAULT 0,
  Cancelado   BOOLEAN       NOT NULL DEFAULT FALSE,
  Custo       DECIMAL(15,2) NOT NULL DEFAULT 0,
  Vendedor    INT           NOT NULL DEFAULT 0,
  Descricao   VARCHAR(120)  NOT NULL DEFAULT '',
  UID         VARCHAR(60)   NOT NULL DEFAULT '',
  PRIMARY KEY (Controle, ItemNo)
);
