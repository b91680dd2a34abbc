-- The option-selector catalogue (LLProstheticsConfig): schema and a small sample catalogue.
-- OSEngine runs this script into data/LLProstheticsConfig.db at first use.
-- Articles belong to a component of a product, assemblies to an assembly category. Each property
-- row holds one value; a property with several values has several rows, kept in row order.
-- Values are text unless PropertyType gives the property another CLR type.

-- ---------------------------------------------------------------------------------------------
-- Schema
-- ---------------------------------------------------------------------------------------------
CREATE TABLE DBConfig (releaseVersion TEXT NOT NULL, releaseDate TEXT NOT NULL);

-- clrType: double, int, bool, bytes or string (the default for a property not listed here).
-- queryable = 0: the property cannot be a criterion (RemoveUnqueryableProperties drops it).
CREATE TABLE PropertyType (name TEXT PRIMARY KEY COLLATE NOCASE, clrType TEXT NOT NULL DEFAULT 'string', queryable INTEGER NOT NULL DEFAULT 1);

CREATE TABLE Product (id INTEGER PRIMARY KEY, name TEXT NOT NULL UNIQUE COLLATE NOCASE);
CREATE TABLE Component (id INTEGER PRIMARY KEY, productId INTEGER NOT NULL REFERENCES Product(id), name TEXT NOT NULL COLLATE NOCASE, position INTEGER NOT NULL DEFAULT 0);
CREATE TABLE Article (id INTEGER PRIMARY KEY, componentId INTEGER NOT NULL REFERENCES Component(id), name TEXT NOT NULL COLLATE NOCASE, obsolete INTEGER NOT NULL DEFAULT 0);
CREATE TABLE ArticleProperty (articleId INTEGER NOT NULL REFERENCES Article(id), property TEXT NOT NULL COLLATE NOCASE, value);
CREATE INDEX ArticlePropertyByArticle ON ArticleProperty (articleId);

CREATE TABLE Assembly (id INTEGER PRIMARY KEY, category TEXT NOT NULL COLLATE NOCASE, name TEXT NOT NULL COLLATE NOCASE, obsolete INTEGER NOT NULL DEFAULT 0);
CREATE TABLE AssemblyProperty (assemblyId INTEGER NOT NULL REFERENCES Assembly(id), property TEXT NOT NULL COLLATE NOCASE, value);
CREATE INDEX AssemblyPropertyByAssembly ON AssemblyProperty (assemblyId);
-- Each content row is an article or a nested assembly.
CREATE TABLE AssemblyContent (assemblyId INTEGER NOT NULL REFERENCES Assembly(id), position INTEGER NOT NULL,
	articleId INTEGER REFERENCES Article(id), subAssemblyId INTEGER REFERENCES Assembly(id),
	isOptionalContent INTEGER NOT NULL DEFAULT 0, isPlaceholder INTEGER NOT NULL DEFAULT 0, suppressInShortName INTEGER NOT NULL DEFAULT 0);

-- The values of the displayLevel property, in the order the material dialog shows their rows.
CREATE TABLE DisplayLevel (name TEXT PRIMARY KEY, position INTEGER NOT NULL);

-- ---------------------------------------------------------------------------------------------
-- Release, property types, products and components
-- ---------------------------------------------------------------------------------------------
INSERT INTO DBConfig VALUES ('0001.0002', '2024-03-01');

INSERT INTO PropertyType (name, clrType) VALUES
	('systemHeight', 'double'), ('systemHeightMax', 'double'), ('rotationCentre', 'double'),
	('adapterMomentFactor', 'double'), ('adapterMomentOffset', 'double'), ('moment', 'double'),
	('MaxWeight', 'double'), ('MinWeight', 'double'), ('shiftLeftMaxWeight', 'double'), ('shiftLeftMinWeight', 'double'),
	('shiftRightMaxWeight', 'double'), ('shiftRightMinWeight', 'double'),
	('mobility', 'int'), ('FootSize', 'int'), ('heelHeight', 'int'), ('impact', 'int'), ('defaultImpact', 'int'),
	('flexibility', 'int'), ('defaultFlexibility', 'int'), ('displayOrder', 'int'), ('linerSize', 'int'),
	('MaxCircDist', 'int'), ('MinCircDist', 'int'), ('diameter', 'int'), ('size', 'int'), ('orderableDefault', 'int'),
	('tilt', 'int'), ('topX', 'int'), ('topY', 'int'), ('bottomX', 'int'), ('bottomY', 'int'),
	('clearanceMeasureTopX', 'int'), ('clearanceMeasureTopY', 'int'), ('clearanceMeasureBottomX', 'int'), ('clearanceMeasureBottomY', 'int'),
	('includesTube', 'bool'), ('allowNoToleranceForTubes', 'bool'), ('includedTube', 'bool'), ('alternativeToIncludedTube', 'bool'),
	('isStandard', 'bool'), ('forHarmony', 'bool'), ('allowsHarmony', 'bool'), ('providesHarmony', 'bool'),
	('integratedSocketAdapter', 'bool'), ('isDefinitive', 'bool'), ('allowsCoveredPatellaChoice', 'bool'),
	('extensibleArticleNumber', 'bool'), ('topOverlaps', 'bool'), ('isServiceFab', 'bool'), ('excludeFromOrderForm', 'bool'),
	('productionModeOnly', 'bool'), ('validForSocketDesign', 'bool'), ('validForESStandalone', 'bool'),
	('availableProximally', 'bool'), ('availableDistally', 'bool'), ('availableAK', 'bool'), ('interimOnlyTT', 'bool'),
	('vacuumSocket', 'bool'), ('validForVacuumSocket', 'bool'), ('validForNonVacuumSocket', 'bool'), ('TSWB', 'bool'),
	('isModel', 'bool'), ('isCurrentVersion', 'bool'), ('isCustomerVersion', 'bool'), ('isIndividual', 'bool'),
	('allowsDistalCup', 'bool'), ('allowsOuterLiner', 'bool'),
	('articleNumber', 'string'), ('catalogueCode', 'string'), ('name', 'string'), ('displayName_English', 'string'),
	('upConnector', 'string'), ('downConnector', 'string'), ('connectsTo', 'string'), ('alignmentType', 'string'),
	('validFor', 'string'), ('availableIn', 'string'), ('side', 'string'), ('type', 'string'), ('imageCode', 'string');
INSERT INTO PropertyType (name, clrType, queryable) VALUES ('image', 'bytes', 0), ('componentRowImage', 'bytes', 0);

INSERT INTO Product VALUES (1, 'Lower Limb Prosthesis'), (2, 'Connectors'), (3, 'Config'), (4, 'Catalogue'), (5, 'Images');

INSERT INTO Component VALUES
	(1, 1, 'Feet', 1), (2, 1, 'Knee Joints', 2), (3, 1, 'Hip Joints', 3), (4, 1, 'Tubes', 4), (5, 1, 'Tube Clamps', 5),
	(6, 1, 'Socket Adapters', 6), (7, 1, 'Rotation Adapters', 7), (8, 1, 'Sockets', 8), (9, 1, 'Socket Style', 9),
	(10, 1, 'Inner Liners', 10), (11, 1, 'Outer Liners', 11), (12, 1, 'Valves', 12), (13, 1, 'Socks', 13),
	(14, 1, 'Cosmetic Covers', 14), (15, 1, 'General Procedures', 15), (16, 1, 'Additional', 16),
	(20, 2, 'Connectors', 1),
	(30, 3, 'Mobility Dependencies', 1), (31, 3, 'SupportedCountries', 2),
	(40, 4, 'Info', 1),
	(50, 5, 'Feet', 1), (51, 5, 'Knee Joints', 2), (52, 5, 'Hip Joints', 3), (53, 5, 'SocketAdapterAssemblies', 4),
	(54, 5, 'StructuralComponentAssemblies', 5), (55, 5, 'Catalogue', 6);

INSERT INTO DisplayLevel VALUES ('main', 1), ('adapter', 2), ('tube', 3);

-- ---------------------------------------------------------------------------------------------
-- Lower Limb Prosthesis: the articles that assemblies contain
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name, obsolete) VALUES
	(101, 1, '1E10', 0), (102, 1, '1E20', 0), (103, 1, '1E30', 0), (104, 1, '1E05', 1),
	(201, 2, '3R60', 0), (202, 2, '3R15', 0), (203, 2, '3R90', 0),
	(301, 3, '7E7', 0),
	(401, 4, '2R57', 0), (501, 5, '2R49', 0), (601, 6, '4R41', 0), (701, 7, '4R57', 0);

-- Contained-article properties (AdditionalAssemblyContentsRequiredProperties).
INSERT INTO ArticleProperty VALUES
	(101, 'articleNumber', '1E10-{size}{side}'), (101, 'catalogueCode', 'C1E10'), (101, 'extensibleArticleNumber', '1'),
	(101, 'imageCode', 'img1E10'), (101, 'material', 'carbon'), (101, 'isServiceFab', '0'), (101, 'displayLevel', 'main'),
	(102, 'articleNumber', '1E20-{size}{side}'), (102, 'catalogueCode', 'C1E20'), (102, 'extensibleArticleNumber', '1'),
	(102, 'imageCode', 'img1E20'), (102, 'material', 'carbon'), (102, 'isServiceFab', '0'),
	(103, 'articleNumber', '1E30'), (103, 'catalogueCode', 'C1E30'), (103, 'extensibleArticleNumber', '0'),
	(103, 'imageCode', 'img1E30'), (103, 'material', 'titan'), (103, 'isServiceFab', '0'),
	(104, 'articleNumber', '1E05'), (104, 'catalogueCode', 'C1E05'), (104, 'extensibleArticleNumber', '0'), (104, 'isServiceFab', '0'),
	(201, 'articleNumber', '3R60'), (201, 'catalogueCode', 'C3R60'), (201, 'imageCode', 'img3R60'), (201, 'material', 'alu'),
	(201, 'isServiceFab', '0'), (201, 'systemHeight', '140.0'), (201, 'displayLevel', 'main'),
	(202, 'articleNumber', '3R15'), (202, 'catalogueCode', 'C3R15'), (202, 'imageCode', 'img3R15'), (202, 'material', 'alu'), (202, 'isServiceFab', '0'),
	(203, 'articleNumber', '3R90'), (203, 'catalogueCode', 'C3R90'), (203, 'imageCode', 'img3R90'), (203, 'material', 'ssteel'), (203, 'isServiceFab', '0'),
	(301, 'articleNumber', '7E7'), (301, 'catalogueCode', 'C7E7'), (301, 'imageCode', 'img7E7'), (301, 'material', 'ssteel'), (301, 'isServiceFab', '0'),
	(401, 'articleNumber', '2R57'), (401, 'catalogueCode', 'C2R57'), (401, 'material', 'alu'), (401, 'isServiceFab', '0'),
	(401, 'forHarmony', '0'), (401, 'displayLevel', 'tube'),
	(501, 'articleNumber', '2R49'), (501, 'catalogueCode', 'C2R49'), (501, 'material', 'alu'), (501, 'isServiceFab', '0'), (501, 'forHarmony', '0'),
	(601, 'articleNumber', '4R41'), (601, 'catalogueCode', 'C4R41'), (601, 'material', 'titan'), (601, 'isServiceFab', '0'), (601, 'displayLevel', 'adapter'),
	(701, 'articleNumber', '4R57'), (701, 'catalogueCode', 'C4R57'), (701, 'material', 'titan'), (701, 'isServiceFab', '0'), (701, 'displayLevel', 'adapter');

-- ---------------------------------------------------------------------------------------------
-- Lower Limb Prosthesis: articles looked up by name or by criteria
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(801, 8, 'SOCKET_PTB'), (802, 8, 'SOCKET_IC'),
	(901, 9, 'STYLE_PTB'),
	(1001, 10, 'LINER_CUSHION'),
	(1101, 11, 'OUTER_PELITE'),
	(1201, 12, 'VALVE_21Y'),
	(1301, 13, 'SOCK_3PLY'),
	(1401, 14, 'COVER_FOAM'),
	(1501, 15, 'BA_STANDARD'), (1502, 15, 'PATELLA_OPEN'), (1503, 15, 'TF_SOCKET_FIT'), (1504, 15, 'VALVE_DISTAL'),
	(1601, 16, 'DONNING_LARGE'), (1602, 16, 'DONNING_SMALL'), (1603, 16, 'FITKIT_HARMONY'), (1604, 16, 'EHARMONY_PUMP');

INSERT INTO ArticleProperty VALUES
	(801, 'socketType', 'ptb'), (801, 'validFor', 'TT'), (801, 'availableIn', 'all'), (801, 'validForSocketDesign', '1'),
	(801, 'validForESStandalone', '1'), (801, 'vacuumSocket', '0'), (801, 'vacuumType', 'none'), (801, 'forHarmony', '0'),
	(801, 'harmonyType', ''), (801, 'isDefinitive', '1'), (801, 'isModel', '0'), (801, 'systemHeight', '10.0'),
	(801, 'isServiceFab', '1'), (801, 'imageCode', 'imgSocket'), (801, 'catalogueCode', 'CSOCKET'), (801, 'articleNumber', 'S-PTB'),
	(801, 'displayName_English', 'PTB socket'),
	(802, 'socketType', 'ic'), (802, 'validFor', 'TF'), (802, 'availableIn', 'all'), (802, 'validForSocketDesign', '1'),
	(802, 'validForESStandalone', '1'), (802, 'vacuumSocket', '0'), (802, 'vacuumType', 'none'), (802, 'forHarmony', '0'),
	(802, 'harmonyType', ''), (802, 'isDefinitive', '1'), (802, 'isModel', '0'), (802, 'systemHeight', '15.0'),
	(802, 'isServiceFab', '1'), (802, 'imageCode', 'imgSocket'), (802, 'catalogueCode', 'CSOCKET'), (802, 'articleNumber', 'S-IC'),
	(802, 'displayName_English', 'Ischial containment socket'),
	(901, 'allowsCoveredPatellaChoice', '1'), (901, 'isCurrentVersion', '1'), (901, 'isCustomerVersion', '0'),
	(901, 'validFor', 'TT'), (901, 'availableIn', 'all'), (901, 'TSWB', '0'), (901, 'validForVacuumSocket', '1'),
	(901, 'ReferenceFile', 'ptb.pkd'), (901, 'articleNumber', 'ST-PTB'), (901, 'isServiceFab', '1'),
	(901, 'displayName_English', 'PTB style'),
	(1001, 'downConnector', 'liner_no_locking_m'), (1001, 'linerSize', '26'), (1001, 'systemHeight', '6.0'), (1001, 'forHarmony', '0'),
	(1001, 'isServiceFab', '0'), (1001, 'validFor', 'TT'), (1001, 'validFor', 'TF'), (1001, 'validFor', 'Symes'),
	(1001, 'availableIn', 'all'), (1001, 'isIndividual', '0'), (1001, 'Manufacturer', 'OB'), (1001, 'articleNumber', '6Y70-26'),
	(1001, 'catalogueCode', 'CLINER'), (1001, 'displayName_English', 'Cushion liner'),
	(1101, 'systemHeight', '5.0'), (1101, 'isServiceFab', '1'), (1101, 'validForSocketDesign', '1'), (1101, 'validForESStandalone', '1'),
	(1101, 'articleNumber', 'OL-PE'), (1101, 'displayName_English', 'Pelite outer liner'),
	(1201, 'validFor', 'TT'), (1201, 'validFor', 'TF'), (1201, 'availableIn', 'all'), (1201, 'forHarmony', '0'),
	(1201, 'socketType', 'ptb'), (1201, 'socketType', 'ic'), (1201, 'articleNumber', '21Y'), (1201, 'orderFormAlternativesBase', '21Y'),
	(1201, 'displayName_English', 'Expulsion valve'),
	(1301, 'systemHeight', '1.0'), (1301, 'isServiceFab', '0'), (1301, 'validFor', 'TT'), (1301, 'validFor', 'TF'),
	(1301, 'availableIn', 'all'), (1301, 'articleNumber', 'SK-3'), (1301, 'displayName_English', 'Three-ply sock'),
	(1401, 'validFor', 'TT'), (1401, 'validFor', 'TF'), (1401, 'articleNumber', '3S107'), (1401, 'displayName_English', 'Foam cover'),
	(1501, 'type', 'ba'), (1501, 'validFor', 'TT'), (1501, 'validFor', 'TF'), (1501, 'validFor', 'KD'), (1501, 'validFor', 'HD'),
	(1501, 'validFor', 'Symes'), (1501, 'validFor', 'Chopart'), (1501, 'articleNumber', 'P-BA'), (1501, 'isServiceFab', '1'),
	(1501, 'orderFormAlternativesBase', 'P-BA'),
	(1502, 'type', 'socketPatella'), (1502, 'validFor', 'TT'), (1502, 'articleNumber', 'P-PAT'), (1502, 'isServiceFab', '1'),
	(1502, 'orderFormAlternativesBase', 'P-PAT'),
	(1503, 'type', 'any'), (1503, 'validFor', 'TF'), (1503, 'articleNumber', 'P-FIT'), (1503, 'isServiceFab', '1'),
	(1503, 'orderFormAlternativesBase', 'P-FIT'),
	(1504, 'type', 'valvePosition'), (1504, 'validFor', 'TT'), (1504, 'validFor', 'TF'), (1504, 'articleNumber', 'P-VAL'),
	(1504, 'isServiceFab', '1'), (1504, 'orderFormAlternativesBase', 'P-VAL'),
	(1601, 'type', 'donningAssist'), (1601, 'size', '2'), (1601, 'orderableDefault', '1'), (1601, 'articleNumber', '99B2-L'),
	(1601, 'orderFormAlternativesBase', '99B2'), (1601, 'extraQueryCode', 'donningAssist'), (1601, 'availableIn', 'all'), (1601, 'catalogueCode', 'CDONNING'), (1601, 'isServiceFab', '0'),
	(1602, 'size', '1'), (1602, 'orderableDefault', '0'), (1602, 'articleNumber', '99B2-S'),
	(1602, 'orderFormAlternativesBase', '99B2'), (1602, 'extraQueryCode', 'donningAssist'), (1602, 'availableIn', 'all'), (1602, 'catalogueCode', 'CDONNING'), (1602, 'isServiceFab', '0'),
	(1603, 'type', 'fitKit'), (1603, 'articleNumber', '4X100'), (1603, 'orderFormAlternativesBase', '4X100'), (1603, 'extraQueryCode', ''),
	(1603, 'catalogueCode', 'CFITKIT'), (1603, 'isServiceFab', '0'),
	(1604, 'type', 'electricHarmony'), (1604, 'articleNumber', '4R160'), (1604, 'orderFormAlternativesBase', '4R160'),
	(1604, 'extraQueryCode', ''), (1604, 'catalogueCode', 'CEHARMONY'), (1604, 'isServiceFab', '0');

-- ---------------------------------------------------------------------------------------------
-- Connectors: one article per code, connectsTo symmetric
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(2001, 20, 'liner_no_locking_m'), (2002, 20, 'pyramid_f'), (2003, 20, 'pyramid_m'), (2004, 20, 'tube_30'),
	(2005, 20, 'tube_clamp_30'), (2006, 20, 'incompatible_x'), (2007, 20, 'incompatible_y');
INSERT INTO ArticleProperty VALUES
	(2001, 'connectsTo', 'pyramid_f'),
	(2002, 'connectsTo', 'liner_no_locking_m'), (2002, 'connectsTo', 'pyramid_m'),
	(2003, 'connectsTo', 'pyramid_f'),
	(2004, 'connectsTo', 'tube_clamp_30'), (2005, 'connectsTo', 'tube_30'),
	(2006, 'connectsTo', 'incompatible_y'), (2007, 'connectsTo', 'incompatible_x');

-- ---------------------------------------------------------------------------------------------
-- Config
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(3001, 30, 'MOBILITY_1'), (3002, 30, 'MOBILITY_2'), (3003, 30, 'MOBILITY_3'), (3004, 30, 'MOBILITY_4'),
	(3101, 31, 'COUNTRY_DE'), (3102, 31, 'COUNTRY_GB'), (3103, 31, 'COUNTRY_US');
INSERT INTO ArticleProperty VALUES
	(3001, 'mobility', '1'), (3001, 'impact', '0'), (3001, 'impact', '1'), (3001, 'defaultImpact', '1'),
	(3001, 'flexibility', '2'), (3001, 'defaultFlexibility', '2'),
	(3002, 'mobility', '2'), (3002, 'impact', '0'), (3002, 'impact', '1'), (3002, 'impact', '2'), (3002, 'defaultImpact', '1'),
	(3002, 'flexibility', '1'), (3002, 'flexibility', '2'), (3002, 'flexibility', '3'), (3002, 'defaultFlexibility', '2'),
	(3003, 'mobility', '3'), (3003, 'impact', '0'), (3003, 'impact', '1'), (3003, 'impact', '2'), (3003, 'defaultImpact', '1'),
	(3003, 'flexibility', '1'), (3003, 'flexibility', '2'), (3003, 'flexibility', '3'), (3003, 'defaultFlexibility', '2'),
	(3004, 'mobility', '4'), (3004, 'impact', '1'), (3004, 'impact', '2'), (3004, 'defaultImpact', '2'),
	(3004, 'flexibility', '1'), (3004, 'flexibility', '2'), (3004, 'flexibility', '3'), (3004, 'defaultFlexibility', '2'),
	(3101, 'availableIn', 'DE'), (3102, 'availableIn', 'GB'), (3103, 'availableIn', 'US');

-- ---------------------------------------------------------------------------------------------
-- Catalogue / Info: one row per catalogue code
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(4001, 40, 'C1E10'), (4002, 40, 'C1E20'), (4003, 40, 'C1E30'), (4004, 40, 'C1E05'), (4005, 40, 'C3R60'),
	(4006, 40, 'C3R15'), (4007, 40, 'C3R90'), (4008, 40, 'C7E7'), (4009, 40, 'C2R57'), (4010, 40, 'C2R49'),
	(4011, 40, 'C4R41'), (4012, 40, 'C4R57');
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'catalogueCode', a.name FROM Article a WHERE a.componentId = 40;
INSERT INTO ArticleProperty VALUES
	(4001, 'displayName_English', 'Standard foot'), (4002, 'displayName_English', 'Light foot'),
	(4003, 'displayName_English', 'Titanium foot'), (4004, 'displayName_English', 'Old foot'),
	(4005, 'displayName_English', 'Hydraulic knee'), (4006, 'displayName_English', 'Light knee'),
	(4007, 'displayName_English', 'Steel knee'), (4008, 'displayName_English', 'Hip joint'),
	(4009, 'displayName_English', 'Tube 30 mm'), (4010, 'displayName_English', 'Tube clamp 30 mm'),
	(4011, 'displayName_English', 'Socket adapter'), (4012, 'displayName_English', 'Rotation adapter');
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'prettyDisplayName_English', p.value FROM Article a JOIN ArticleProperty p ON p.articleId = a.id AND p.property = 'displayName_English' WHERE a.componentId = 40;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'catalogueDescription_English', 'Description of ' || p.value FROM Article a JOIN ArticleProperty p ON p.articleId = a.id AND p.property = 'displayName_English' WHERE a.componentId = 40;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'tooltipDescription_English', p.value FROM Article a JOIN ArticleProperty p ON p.articleId = a.id AND p.property = 'displayName_English' WHERE a.componentId = 40;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'catalogueNote_English', '' FROM Article a WHERE a.componentId = 40;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'tooltipNote_English', '' FROM Article a WHERE a.componentId = 40;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'umbrellaArticleNumber', '' FROM Article a WHERE a.componentId = 40;

-- ---------------------------------------------------------------------------------------------
-- Images: placement points; the pictures themselves are left empty
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(5001, 50, 'IMG_1E10'), (5101, 51, 'IMG_3R60'), (5201, 52, 'IMG_7E7'), (5301, 53, 'IMG_SA'), (5401, 54, 'IMG_TUBE');
INSERT INTO ArticleProperty VALUES
	(5001, 'imageCode', 'img1E10'), (5101, 'imageCode', 'img3R60'), (5201, 'imageCode', 'img7E7'),
	(5301, 'imageCode', 'imgSA'), (5401, 'imageCode', 'imgTube');
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, p.name, p.value FROM Article a,
		(SELECT 'tilt' AS name, '0' AS value UNION ALL SELECT 'topX', '50' UNION ALL SELECT 'topY', '0'
		UNION ALL SELECT 'bottomX', '50' UNION ALL SELECT 'bottomY', '100' UNION ALL SELECT 'clearanceMeasureTopX', '50'
		UNION ALL SELECT 'clearanceMeasureTopY', '0' UNION ALL SELECT 'clearanceMeasureBottomX', '50'
		UNION ALL SELECT 'clearanceMeasureBottomY', '100' UNION ALL SELECT 'topOverlaps', '0') p
	WHERE a.componentId BETWEEN 50 AND 55;

-- ---------------------------------------------------------------------------------------------
-- Assemblies
-- F_STD, K_STD, H_STD, S_TUBE, S_AK, SA_STD make the default builds; F_LIGHT and K_LIGHT are
-- refused by weight (MaxWeight 75), K_LIGHT also above mobility 2, F_MISMATCH and K_MISMATCH by
-- connection (incompatible_y), F_OLD is obsolete.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Assembly (id, category, name, obsolete) VALUES
	(1, 'FootAssemblies', 'F_STD', 0), (2, 'FootAssemblies', 'F_LIGHT', 0), (3, 'FootAssemblies', 'F_MISMATCH', 0),
	(4, 'FootAssemblies', 'F_OLD', 1),
	(11, 'KneeAssemblies', 'K_STD', 0), (12, 'KneeAssemblies', 'K_LIGHT', 0), (13, 'KneeAssemblies', 'K_MISMATCH', 0),
	(21, 'HipAssemblies', 'H_STD', 0),
	(31, 'StructuralAssemblies', 'S_TUBE', 0), (32, 'StructuralAssemblies', 'S_AK', 0),
	(41, 'SocketAdapterAssemblies', 'SA_STD', 0),
	(61, 'SubAssemblies', 'KA_ROTATION', 0);

INSERT INTO AssemblyContent (assemblyId, position, articleId, subAssemblyId, isOptionalContent) VALUES
	(1, 1, 101, NULL, 0), (2, 1, 102, NULL, 0), (3, 1, 103, NULL, 0), (4, 1, 104, NULL, 0),
	(11, 1, 201, NULL, 0), (11, 2, NULL, 61, 0), (12, 1, 202, NULL, 0), (13, 1, 203, NULL, 0),
	(21, 1, 301, NULL, 0),
	(31, 1, 401, NULL, 0), (31, 2, 501, NULL, 0), (32, 1, 401, NULL, 0),
	(41, 1, 601, NULL, 0),
	(61, 1, 701, NULL, 1);

-- Feet: the same rows for each foot, then what sets them apart.
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, p.name, p.value FROM Assembly s,
		(SELECT 'validFor' AS name, 'TT' AS value UNION ALL SELECT 'validFor', 'TF' UNION ALL SELECT 'validFor', 'KD'
		UNION ALL SELECT 'validFor', 'HD' UNION ALL SELECT 'validFor', 'Symes' UNION ALL SELECT 'validFor', 'Chopart'
		UNION ALL SELECT 'side', 'l' UNION ALL SELECT 'side', 'r'
		UNION ALL SELECT 'mobility', '1' UNION ALL SELECT 'mobility', '2' UNION ALL SELECT 'mobility', '3' UNION ALL SELECT 'mobility', '4'
		UNION ALL SELECT 'FootSize', '22' UNION ALL SELECT 'FootSize', '23' UNION ALL SELECT 'FootSize', '24'
		UNION ALL SELECT 'FootSize', '25' UNION ALL SELECT 'FootSize', '26' UNION ALL SELECT 'FootSize', '27'
		UNION ALL SELECT 'FootSize', '28' UNION ALL SELECT 'FootSize', '29' UNION ALL SELECT 'FootSize', '30'
		UNION ALL SELECT 'heelHeight', '10' UNION ALL SELECT 'availableIn', 'all' UNION ALL SELECT 'impact', '0'
		UNION ALL SELECT 'MinWeight', '0.0' UNION ALL SELECT 'shiftLeftMinWeight', '0.0' UNION ALL SELECT 'shiftRightMinWeight', '0.0'
		UNION ALL SELECT 'systemHeight', '70.0' UNION ALL SELECT 'adapterMomentFactor', '0.0' UNION ALL SELECT 'adapterMomentOffset', '0.0'
		UNION ALL SELECT 'allowsHarmony', '0' UNION ALL SELECT 'integratedSocketAdapter', '0' UNION ALL SELECT 'productionModeOnly', '0'
		UNION ALL SELECT 'baseArticle', '1E') p
	WHERE s.category = 'FootAssemblies';
INSERT INTO AssemblyProperty VALUES
	(1, 'displayOrder', '1'), (1, 'articleNumber', '1E10'), (1, 'displayName_English', 'Standard foot'), (1, 'imageCode', 'img1E10'),
	(1, 'material', 'carbon'), (1, 'alignmentType', 'std'), (1, 'upConnector', 'pyramid_f'),
	(1, 'MaxWeight', '125.0'), (1, 'shiftLeftMaxWeight', '125.0'), (1, 'shiftRightMaxWeight', '125.0'),
	(2, 'displayOrder', '2'), (2, 'articleNumber', '1E20'), (2, 'displayName_English', 'Light foot'), (2, 'imageCode', 'img1E20'),
	(2, 'material', 'carbon'), (2, 'alignmentType', 'std'), (2, 'upConnector', 'pyramid_f'),
	(2, 'MaxWeight', '75.0'), (2, 'shiftLeftMaxWeight', '75.0'), (2, 'shiftRightMaxWeight', '75.0'),
	(3, 'displayOrder', '3'), (3, 'articleNumber', '1E30'), (3, 'displayName_English', 'Titanium foot'), (3, 'imageCode', 'img1E30'),
	(3, 'material', 'titan'), (3, 'alignmentType', 'other'), (3, 'upConnector', 'incompatible_y'),
	(3, 'MaxWeight', '125.0'), (3, 'shiftLeftMaxWeight', '125.0'), (3, 'shiftRightMaxWeight', '125.0'),
	(4, 'displayOrder', '4'), (4, 'articleNumber', '1E05'), (4, 'displayName_English', 'Old foot'), (4, 'imageCode', 'img1E05'),
	(4, 'material', 'carbon'), (4, 'alignmentType', 'std'), (4, 'upConnector', 'pyramid_f'),
	(4, 'MaxWeight', '125.0'), (4, 'shiftLeftMaxWeight', '125.0'), (4, 'shiftRightMaxWeight', '125.0');

-- Knees: alignmentType 'std' meets the feet, 'hip' the hip (HD's FilterKnees wants a different
-- value of the knee for each of the two).
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, p.name, p.value FROM Assembly s,
		(SELECT 'validFor' AS name, 'TF' AS value UNION ALL SELECT 'validFor', 'KD' UNION ALL SELECT 'validFor', 'HD'
		UNION ALL SELECT 'mobility', '1' UNION ALL SELECT 'mobility', '2'
		UNION ALL SELECT 'availableIn', 'all' UNION ALL SELECT 'downConnector', 'pyramid_m'
		UNION ALL SELECT 'systemHeight', '150.0' UNION ALL SELECT 'rotationCentre', '10.0'
		UNION ALL SELECT 'includesTube', '0' UNION ALL SELECT 'allowNoToleranceForTubes', '0' UNION ALL SELECT 'cosmesisType', ''
		UNION ALL SELECT 'baseArticle', '3R' UNION ALL SELECT 'material', 'alu') p
	WHERE s.category = 'KneeAssemblies';
INSERT INTO AssemblyProperty VALUES
	(11, 'displayOrder', '1'), (11, 'articleNumber', '3R60'), (11, 'displayName_English', 'Hydraulic knee'), (11, 'imageCode', 'img3R60'),
	(11, 'alignmentType', 'std'), (11, 'alignmentType', 'hip'), (11, 'upConnector', 'pyramid_f'), (11, 'MaxWeight', '125.0'), (11, 'displayLevel', 'main'),
	(11, 'mobility', '3'), (11, 'mobility', '4'),
	(12, 'displayOrder', '2'), (12, 'articleNumber', '3R15'), (12, 'displayName_English', 'Light knee'), (12, 'imageCode', 'img3R15'),
	(12, 'alignmentType', 'std'), (12, 'alignmentType', 'hip'), (12, 'upConnector', 'pyramid_f'), (12, 'MaxWeight', '75.0'),
	(13, 'displayOrder', '3'), (13, 'articleNumber', '3R90'), (13, 'displayName_English', 'Steel knee'), (13, 'imageCode', 'img3R90'),
	(13, 'alignmentType', 'std'), (13, 'alignmentType', 'hip'), (13, 'upConnector', 'incompatible_y'), (13, 'MaxWeight', '125.0'),
	(13, 'mobility', '3'), (13, 'mobility', '4');
-- The steel knee is stainless steel, unlike the other knees.
UPDATE AssemblyProperty SET value = 'ssteel' WHERE assemblyId = 13 AND property = 'material';

-- Hip
INSERT INTO AssemblyProperty VALUES
	(21, 'validFor', 'HD'), (21, 'side', 'l'), (21, 'side', 'r'), (21, 'mobility', '1'), (21, 'mobility', '2'),
	(21, 'mobility', '3'), (21, 'mobility', '4'), (21, 'availableIn', 'all'), (21, 'MaxWeight', '125.0'),
	(21, 'displayOrder', '1'), (21, 'articleNumber', '7E7'), (21, 'displayName_English', 'Hip joint'), (21, 'imageCode', 'img7E7'),
	(21, 'alignmentType', 'hip'), (21, 'downConnector', 'pyramid_m'), (21, 'systemHeight', '100.0'), (21, 'systemHeightMax', '100.0'),
	(21, 'baseArticle', '7E'), (21, 'material', 'ssteel');

-- Structural: S_TUBE below the knee / socket adapter, S_AK above the knee (TF)
INSERT INTO AssemblyProperty VALUES
	(31, 'validFor', 'TT'), (31, 'validFor', 'TF'), (31, 'validFor', 'KD'), (31, 'validFor', 'HD'),
	(31, 'mobility', '1'), (31, 'mobility', '2'), (31, 'mobility', '3'), (31, 'mobility', '4'), (31, 'availableIn', 'all'),
	(31, 'MaxWeight', '150.0'), (31, 'moment', '1000.0'), (31, 'includedTube', '0'), (31, 'alternativeToIncludedTube', '0'),
	(31, 'providesHarmony', '0'), (31, 'availableProximally', '1'), (31, 'availableDistally', '1'), (31, 'availableAK', '0'),
	(31, 'interimOnlyTT', '0'), (31, 'upConnector', 'pyramid_f'), (31, 'downConnector', 'pyramid_m'),
	(31, 'systemHeight', '50.0'), (31, 'systemHeightMax', '300.0'), (31, 'isStandard', '1'), (31, 'diameter', '30'),
	(31, 'articleNumber', '2R57'), (31, 'displayName_English', 'Tube with clamp'), (31, 'imageCode', 'imgTube'),
	(31, 'baseArticle', '2R'), (31, 'material', 'alu'),
	(32, 'validFor', 'TF'), (32, 'mobility', '1'), (32, 'mobility', '2'), (32, 'mobility', '3'), (32, 'mobility', '4'),
	(32, 'availableIn', 'all'), (32, 'MaxWeight', '150.0'), (32, 'includedTube', '0'), (32, 'alternativeToIncludedTube', '0'),
	(32, 'providesHarmony', '0'), (32, 'availableProximally', '1'), (32, 'availableDistally', '0'), (32, 'availableAK', '1'),
	(32, 'interimOnlyTT', '0'), (32, 'upConnector', 'pyramid_f'), (32, 'downConnector', 'pyramid_m'),
	(32, 'systemHeight', '40.0'), (32, 'systemHeightMax', '200.0'), (32, 'isStandard', '0'), (32, 'diameter', '30'),
	(32, 'articleNumber', '2R57-AK'), (32, 'displayName_English', 'Thigh tube'), (32, 'imageCode', 'imgTube'),
	(32, 'baseArticle', '2R'), (32, 'material', 'alu');

-- Socket adapter
INSERT INTO AssemblyProperty VALUES
	(41, 'validFor', 'TT'), (41, 'validFor', 'TF'), (41, 'validFor', 'Symes'), (41, 'availableIn', 'all'),
	(41, 'productionModeOnly', '0'), (41, 'validForSocketDesign', '1'), (41, 'validForESStandalone', '1'),
	(41, 'MaxWeight', '125.0'), (41, 'socketType', 'ptbTT'), (41, 'socketType', 'icTF'), (41, 'socketType', 'ptbSymes'),
	(41, 'MaxCircDist', '40'), (41, 'MinCircDist', '10'), (41, 'allowsHarmony', '0'), (41, 'upConnector', 'pyramid_f'), (41, 'downConnector', 'pyramid_m'),
	(41, 'systemHeight', '20.0'), (41, 'articleNumber', '4R41'), (41, 'displayName_English', 'Socket adapter'),
	(41, 'imageCode', 'imgSA'), (41, 'baseArticle', '4R'), (41, 'material', 'titan'), (41, 'alternativesKey', 'SA'),
	(41, 'size', '1');

-- Nested in K_STD
INSERT INTO AssemblyProperty VALUES
	(61, 'articleNumber', '4R57'), (61, 'displayName_English', 'Rotation adapter'), (61, 'displayLevel', 'adapter');

-- Socket adapters of mixed material: SA_MIX_TI and SA_MIX_AL share the base article 4R8, so a click
-- on either opens the material dialog over both. Their adapters (display level main) differ, the
-- screw set (display level adapter) is the same; otherwise they are SA_STD.
INSERT INTO Article (id, componentId, name) VALUES
	(7101, 6, '4R81'), (7102, 6, '4R82'), (7103, 6, '4R85'), (7111, 40, 'C4R81'), (7112, 40, 'C4R82'), (7113, 40, 'C4R85');
INSERT INTO ArticleProperty VALUES
	(7101, 'articleNumber', '4R81'), (7101, 'catalogueCode', 'C4R81'), (7101, 'material', 'titan'), (7101, 'isServiceFab', '0'), (7101, 'displayLevel', 'main'),
	(7102, 'articleNumber', '4R82'), (7102, 'catalogueCode', 'C4R82'), (7102, 'material', 'alu'), (7102, 'isServiceFab', '0'), (7102, 'displayLevel', 'main'),
	(7103, 'articleNumber', '4R85'), (7103, 'catalogueCode', 'C4R85'), (7103, 'material', 'ssteel'), (7103, 'isServiceFab', '0'), (7103, 'displayLevel', 'adapter'),
	(7111, 'catalogueCode', 'C4R81'), (7111, 'displayName_English', 'Titanium socket adapter'),
	(7112, 'catalogueCode', 'C4R82'), (7112, 'displayName_English', 'Aluminium socket adapter'),
	(7113, 'catalogueCode', 'C4R85'), (7113, 'displayName_English', 'Steel screw set');
INSERT INTO Assembly (id, category, name, obsolete) VALUES
	(42, 'SocketAdapterAssemblies', 'SA_MIX_TI', 0), (43, 'SocketAdapterAssemblies', 'SA_MIX_AL', 0);
INSERT INTO AssemblyContent (assemblyId, position, articleId, subAssemblyId, isOptionalContent) VALUES
	(42, 1, 7101, NULL, 0), (42, 2, 7103, NULL, 0), (43, 1, 7102, NULL, 0), (43, 2, 7103, NULL, 0);
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, p.property, p.value FROM Assembly s, AssemblyProperty p
	WHERE s.id IN (42, 43) AND p.assemblyId = 41 AND p.property NOT IN ('articleNumber', 'displayName_English', 'baseArticle', 'material');
INSERT INTO AssemblyProperty VALUES
	(42, 'articleNumber', '4R81'), (42, 'displayName_English', 'Socket adapter, titanium'), (42, 'baseArticle', '4R8'), (42, 'material', 'mixed'),
	(43, 'articleNumber', '4R82'), (43, 'displayName_English', 'Socket adapter, aluminium'), (43, 'baseArticle', '4R8'), (43, 'material', 'mixed');

-- ---------------------------------------------------------------------------------------------
-- Articles the QA questionnaires choose from
-- The questionnaires of data/LLProstheticsQA.sql narrow each of these components to one article
-- by the properties their answers restrict (material, thickness, distalAttachment, TSWB,
-- vacuumSocket, ply, cupSize, valveType). The articles above (SOCKET_PTB, SOCKET_IC, STYLE_PTB,
-- LINER_CUSHION, OUTER_PELITE, VALVE_21Y, SOCK_3PLY) take part with the properties added here.
--   Sockets (TT): laminate + no vacuum SOCKET_PTB, laminate + vacuum SOCKET_VACUUM,
--     thermoplastic SOCKET_THERMO (no vacuum only); SOCKET_IC is the TF laminate socket.
--   Socket Style: TSWB STYLE_TSWB, PTB STYLE_PTB.
--   Inner Liners: tpe LINER_TPE (3 mm only); silicone 3 mm LINER_PIN (pin), 6 mm LINER_CUSHION.
--   Socks: 1 ply SOCK_1PLY, 3 ply SOCK_3PLY; SOCK_PIN for liners with a distal attachment.
--   Distal Cups: DISTAL_CUP_20, DISTAL_CUP_25. Outer Liners: pelite OUTER_PELITE, silicone OUTER_SILICONE.
--   Sleeves: gel SLEEVE_GEL (also for vacuum sockets), textile SLEEVE_TEXTILE.
--   Valves: expulsion VALVE_21Y, electronic VALVE_ELECTRONIC.
-- ---------------------------------------------------------------------------------------------
INSERT OR IGNORE INTO PropertyType (name, clrType) VALUES
	('thickness', 'int'), ('ply', 'int'), ('cupSize', 'int'), ('distalAttachment', 'bool');

INSERT INTO Component VALUES (17, 1, 'Distal Cups', 17), (18, 1, 'Sleeves', 18);

INSERT INTO Article (id, componentId, name) VALUES
	(6101, 8, 'SOCKET_VACUUM'), (6102, 8, 'SOCKET_THERMO'),
	(6201, 9, 'STYLE_TSWB'),
	(6301, 10, 'LINER_PIN'), (6302, 10, 'LINER_TPE'),
	(6401, 13, 'SOCK_1PLY'), (6402, 13, 'SOCK_PIN'),
	(6501, 17, 'DISTAL_CUP_20'), (6502, 17, 'DISTAL_CUP_25'),
	(6601, 11, 'OUTER_SILICONE'),
	(6701, 18, 'SLEEVE_GEL'), (6702, 18, 'SLEEVE_TEXTILE'),
	(6801, 12, 'VALVE_ELECTRONIC');

-- Sockets
INSERT INTO ArticleProperty VALUES
	(801, 'material', 'laminate'), (802, 'material', 'laminate'),
	(6101, 'material', 'laminate'), (6101, 'socketType', 'ptb'), (6101, 'validFor', 'TT'), (6101, 'availableIn', 'all'),
	(6101, 'validForSocketDesign', '1'), (6101, 'validForESStandalone', '1'), (6101, 'vacuumSocket', '1'), (6101, 'vacuumType', 'elevated'),
	(6101, 'forHarmony', '0'), (6101, 'harmonyType', ''), (6101, 'isDefinitive', '1'), (6101, 'isModel', '0'), (6101, 'systemHeight', '10.0'),
	(6101, 'isServiceFab', '1'), (6101, 'imageCode', 'imgSocket'), (6101, 'catalogueCode', 'CSOCKET'), (6101, 'articleNumber', 'S-VAC'),
	(6101, 'displayName_English', 'Vacuum socket'),
	(6102, 'material', 'thermoplastic'), (6102, 'socketType', 'ptb'), (6102, 'validFor', 'TT'), (6102, 'availableIn', 'all'),
	(6102, 'validForSocketDesign', '1'), (6102, 'validForESStandalone', '1'), (6102, 'vacuumSocket', '0'), (6102, 'vacuumType', 'none'),
	(6102, 'forHarmony', '0'), (6102, 'harmonyType', ''), (6102, 'isDefinitive', '0'), (6102, 'isModel', '0'), (6102, 'systemHeight', '8.0'),
	(6102, 'isServiceFab', '1'), (6102, 'imageCode', 'imgSocket'), (6102, 'catalogueCode', 'CSOCKET'), (6102, 'articleNumber', 'S-THP'),
	(6102, 'displayName_English', 'Thermoplastic socket');

-- Socket style
INSERT INTO ArticleProperty VALUES
	(6201, 'allowsCoveredPatellaChoice', '1'), (6201, 'isCurrentVersion', '1'), (6201, 'isCustomerVersion', '0'),
	(6201, 'validFor', 'TT'), (6201, 'availableIn', 'all'), (6201, 'TSWB', '1'), (6201, 'validForVacuumSocket', '0'),
	(6201, 'ReferenceFile', 'tswb.pkd'), (6201, 'articleNumber', 'ST-TSWB'), (6201, 'isServiceFab', '1'),
	(6201, 'displayName_English', 'TSWB style');

-- Inner liners: the same rows for each, then what sets them apart.
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, p.name, p.value FROM Article a,
		(SELECT 'allowsDistalCup' AS name, '1' AS value UNION ALL SELECT 'allowsOuterLiner', '1'
		UNION ALL SELECT 'actualVacuumType', 'nonVacuum' UNION ALL SELECT 'actualVacuumType', 'nonVacuum-swb'
		UNION ALL SELECT 'actualVacuumType', 'nonVacuum-tswb' UNION ALL SELECT 'actualVacuumType', 'elevated'
		UNION ALL SELECT 'actualVacuumType', 'elevated-swb' UNION ALL SELECT 'actualVacuumType', 'elevated-tswb') p
	WHERE a.id IN (1001, 6301, 6302);
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, p.name, p.value FROM Article a,
		(SELECT 'downConnector' AS name, 'liner_no_locking_m' AS value UNION ALL SELECT 'systemHeight', '6.0'
		UNION ALL SELECT 'forHarmony', '0' UNION ALL SELECT 'isServiceFab', '0' UNION ALL SELECT 'validFor', 'TT'
		UNION ALL SELECT 'validFor', 'TF' UNION ALL SELECT 'availableIn', 'all' UNION ALL SELECT 'isIndividual', '0'
		UNION ALL SELECT 'Manufacturer', 'OB' UNION ALL SELECT 'catalogueCode', 'CLINER') p
	WHERE a.id IN (6301, 6302);
INSERT INTO ArticleProperty VALUES
	(1001, 'material', 'silicone'), (1001, 'thickness', '6'), (1001, 'distalAttachment', '0'),
	(6301, 'material', 'silicone'), (6301, 'thickness', '3'), (6301, 'distalAttachment', '1'), (6301, 'linerSize', '26'),
	(6301, 'articleNumber', '6Y75-26'), (6301, 'displayName_English', 'Silicone pin liner'),
	(6302, 'material', 'tpe'), (6302, 'thickness', '3'), (6302, 'distalAttachment', '0'), (6302, 'linerSize', '26'),
	(6302, 'articleNumber', '6Y80-26'), (6302, 'displayName_English', 'TPE liner');

-- Socks
INSERT INTO ArticleProperty VALUES
	(1301, 'ply', '3'), (1301, 'distalAttachment', '0'),
	(6401, 'ply', '1'), (6401, 'distalAttachment', '0'), (6401, 'systemHeight', '0.5'), (6401, 'isServiceFab', '0'),
	(6401, 'validFor', 'TT'), (6401, 'validFor', 'TF'), (6401, 'availableIn', 'all'), (6401, 'articleNumber', 'SK-1'),
	(6401, 'displayName_English', 'One-ply sock'),
	(6402, 'ply', '3'), (6402, 'distalAttachment', '1'), (6402, 'systemHeight', '1.0'), (6402, 'isServiceFab', '0'),
	(6402, 'validFor', 'TT'), (6402, 'validFor', 'TF'), (6402, 'availableIn', 'all'), (6402, 'articleNumber', 'SK-3P'),
	(6402, 'displayName_English', 'Three-ply sock with pin hole');

-- Distal cups
INSERT INTO ArticleProperty VALUES
	(6501, 'cupSize', '20'), (6501, 'isServiceFab', '0'), (6501, 'articleNumber', 'DC-20'), (6501, 'displayName_English', 'Distal cup 20 mm'),
	(6502, 'cupSize', '25'), (6502, 'isServiceFab', '0'), (6502, 'articleNumber', 'DC-25'), (6502, 'displayName_English', 'Distal cup 25 mm');

-- Outer liners
INSERT INTO ArticleProperty VALUES
	(1101, 'material', 'pelite'), (1101, 'availableIn', 'all'),
	(6601, 'material', 'silicone'), (6601, 'availableIn', 'all'), (6601, 'systemHeight', '3.0'), (6601, 'isServiceFab', '1'),
	(6601, 'validForSocketDesign', '1'), (6601, 'validForESStandalone', '1'), (6601, 'articleNumber', 'OL-SI'),
	(6601, 'displayName_English', 'Silicone outer liner');

-- Sleeves
INSERT INTO ArticleProperty VALUES
	(6701, 'material', 'gel'), (6701, 'validForVacuumSocket', '1'), (6701, 'validForNonVacuumSocket', '1'), (6701, 'isServiceFab', '0'),
	(6701, 'articleNumber', 'SL-GEL'), (6701, 'displayName_English', 'Gel sleeve'),
	(6702, 'material', 'textile'), (6702, 'validForVacuumSocket', '0'), (6702, 'validForNonVacuumSocket', '1'), (6702, 'isServiceFab', '0'),
	(6702, 'articleNumber', 'SL-TEX'), (6702, 'displayName_English', 'Textile sleeve');

-- Valves
INSERT INTO ArticleProperty VALUES
	(1201, 'valveType', 'expulsion'),
	(6801, 'valveType', 'electronic'), (6801, 'validFor', 'TT'), (6801, 'validFor', 'TF'), (6801, 'availableIn', 'all'),
	(6801, 'forHarmony', '0'), (6801, 'socketType', 'ptb'), (6801, 'socketType', 'ic'), (6801, 'articleNumber', '21Y-E'),
	(6801, 'orderFormAlternativesBase', '21Y-E'), (6801, 'displayName_English', 'Electronic valve');

-- ---------------------------------------------------------------------------------------------
-- Sockets and a socket style for the levels other than TT: TF adds a thermoplastic socket to its
-- laminate SOCKET_IC; KD, HD, Symes and Chopart share a laminate and a thermoplastic socket (the
-- socket material question tells them apart); the five share one style, STYLE_STANDARD.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Article (id, componentId, name) VALUES
	(6901, 8, 'SOCKET_IC_THERMO'), (6902, 8, 'SOCKET_LL_LAMINATE'), (6903, 8, 'SOCKET_LL_THERMO'),
	(6911, 9, 'STYLE_STANDARD');

INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, p.name, p.value FROM Article a,
		(SELECT 'availableIn' AS name, 'all' AS value UNION ALL SELECT 'validForSocketDesign', '1'
		UNION ALL SELECT 'validForESStandalone', '1' UNION ALL SELECT 'vacuumSocket', '0' UNION ALL SELECT 'vacuumType', 'none'
		UNION ALL SELECT 'forHarmony', '0' UNION ALL SELECT 'harmonyType', '' UNION ALL SELECT 'isModel', '0'
		UNION ALL SELECT 'isServiceFab', '1' UNION ALL SELECT 'imageCode', 'imgSocket' UNION ALL SELECT 'catalogueCode', 'CSOCKET') p
	WHERE a.id IN (6901, 6902, 6903);
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'validFor', l.level FROM Article a,
		(SELECT 'KD' AS level UNION ALL SELECT 'HD' UNION ALL SELECT 'Symes' UNION ALL SELECT 'Chopart') l
	WHERE a.id IN (6902, 6903, 6911);
INSERT INTO ArticleProperty VALUES
	(6901, 'validFor', 'TF'), (6901, 'socketType', 'ic'), (6901, 'material', 'thermoplastic'), (6901, 'isDefinitive', '0'),
	(6901, 'systemHeight', '12.0'), (6901, 'articleNumber', 'S-ICT'), (6901, 'displayName_English', 'Thermoplastic ischial containment socket'),
	(6902, 'material', 'laminate'), (6902, 'isDefinitive', '1'), (6902, 'systemHeight', '10.0'), (6902, 'articleNumber', 'S-LAM'),
	(6902, 'displayName_English', 'Laminated socket'),
	(6903, 'material', 'thermoplastic'), (6903, 'isDefinitive', '0'), (6903, 'systemHeight', '8.0'), (6903, 'articleNumber', 'S-THL'),
	(6903, 'displayName_English', 'Thermoplastic socket'),
	(6911, 'validFor', 'TF'), (6911, 'availableIn', 'all'), (6911, 'isCurrentVersion', '1'), (6911, 'isCustomerVersion', '0'),
	(6911, 'TSWB', '0'), (6911, 'validForVacuumSocket', '1'), (6911, 'allowsCoveredPatellaChoice', '0'),
	(6911, 'articleNumber', 'ST-STD'), (6911, 'isServiceFab', '1'), (6911, 'displayName_English', 'Standard style');

-- =============================================================================================
-- Upper Limb Prosthesis (added with the upper-limb builds; the rows above are unchanged)
-- Shoulders, elbows, wrists and terminal devices for the myoelectric (ConfiguredMyo*), body-powered
-- and cosmetic (Configured*) builds, electrode inputs, batteries, electrical cables, gloves in skin
-- tones. validFor carries each level as the builds spell their AmputationLevel. Every mechanical
-- part connects by 'ul_std'; the electrical chain runs battery -> elbow -> wrist -> terminal
-- device, and from the electrodes to the elbow or wrist, through the cables' connector codes.
-- =============================================================================================
INSERT INTO PropertyType (name, clrType) VALUES
	('isDefault', 'bool'), ('includeWhenNoHandCircumferenceSpecified', 'bool'), ('cocontractionRequired', 'bool'),
	('dependantOnSkinTone', 'bool'), ('includesBattery', 'bool'), ('cableActivated', 'bool'), ('includesRotation', 'bool'),
	('compatibleWithCableActivation', 'bool'), ('validForShowAll', 'bool'), ('validForNotShowAll', 'bool'),
	('allowsPronation', 'bool'), ('includesLaminationRing', 'bool'), ('influencesLaminationRingSize', 'bool'),
	('priority', 'int'), ('minHandCirc', 'int'), ('maxHandCirc', 'int'), ('minFingerLength', 'int'), ('maxFingerLength', 'int'),
	('skinTone', 'int'), ('laminationRingDiameter', 'int'), ('wristConnectionDiameter', 'int');

INSERT INTO Product VALUES (10, 'Upper Limb Prosthesis');
INSERT INTO Component VALUES
	(100, 10, 'Shoulders', 1), (101, 10, 'Elbows', 2), (102, 10, 'Wrists', 3), (103, 10, 'Terminal Devices', 4),
	(104, 10, 'Electrodes', 5), (105, 10, 'Batteries', 6), (106, 10, 'ElectricalCables', 7), (107, 10, 'Gloves', 8),
	(108, 10, 'Connecting Pieces', 9), (109, 10, 'Sockets', 10), (110, 10, 'Inner Liners', 11), (111, 10, 'Valves', 12),
	(112, 10, 'General Procedures', 13), (113, 10, 'Structural BE', 14), (114, 10, 'SocketAdapters', 15),
	(32, 3, 'ExceptionalPriorities', 3);

-- Connector codes: the mechanical 'ul_std', 'lamFree' (what the builds start from when the job names
-- no socket or liner: the free lamination, which takes 'ul_std' parts), and the electrical ones (a
-- cable's up end takes the provider's down connector, its down end the consumer's up connector).
INSERT INTO Article (id, componentId, name) VALUES
	(2101, 20, 'ul_std'), (2102, 20, 'el_batt'), (2103, 20, 'el_elbow'), (2104, 20, 'el_wrist'), (2105, 20, 'el_hand'),
	(2106, 20, 'el_electrode'), (2107, 20, 'lamFree');
INSERT INTO ArticleProperty VALUES
	(2101, 'connectsTo', 'ul_std'), (2102, 'connectsTo', 'el_batt'), (2103, 'connectsTo', 'el_elbow'),
	(2104, 'connectsTo', 'el_wrist'), (2105, 'connectsTo', 'el_hand'), (2106, 'connectsTo', 'el_electrode'), (2107, 'connectsTo', 'ul_std');

-- Articles the assemblies contain
INSERT INTO Article (id, componentId, name) VALUES
	(9001, 100, '12S4'), (9011, 101, '12K44'), (9012, 101, '12K50'), (9021, 102, '10S1'), (9022, 102, '10S17'),
	(9031, 103, '8K24'), (9032, 103, '8K5=7'), (9033, 103, '8E38'), (9034, 103, '10A60'),
	(9041, 104, '13E200'), (9051, 105, '757B20'), (9061, 107, '8S11'), (9062, 107, '8S4');
INSERT INTO ArticleProperty VALUES
	(9001, 'articleNumber', '12S4'), (9001, 'displayName_English', 'Shoulder joint'),
	(9011, 'articleNumber', '12K44'), (9011, 'displayName_English', 'Elbow joint'),
	(9012, 'articleNumber', '12K50'), (9012, 'displayName_English', 'Electric elbow'),
	(9021, 'articleNumber', '10S1'), (9021, 'displayName_English', 'Friction wrist'),
	(9022, 'articleNumber', '10S17'), (9022, 'displayName_English', 'Electric wrist rotator'),
	(9031, 'articleNumber', '8K24'), (9031, 'displayName_English', 'Passive hand'), (9031, 'dependantOnSkinTone', '1'),
	(9031, 'handType', 'h'), (9032, 'handType', 'h'), (9033, 'handType', 'e'), (9034, 'handType', 'hook'),
	(9032, 'articleNumber', '8K5='), (9032, 'displayName_English', 'Cosmetic hand'), (9032, 'dependantOnSkinTone', '1'),
	(9033, 'articleNumber', '8E38'), (9033, 'displayName_English', 'Electric hand'), (9033, 'dependantOnSkinTone', '1'),
	(9034, 'articleNumber', '10A60'), (9034, 'displayName_English', 'Body-powered hook'), (9034, 'dependantOnSkinTone', '0'),
	(9041, 'articleNumber', '13E200'), (9041, 'displayName_English', 'Electrode'),
	(9051, 'articleNumber', '757B20'), (9051, 'displayName_English', 'Battery'),
	(9061, 'articleNumber', '8S11'), (9061, 'displayName_English', 'Glove'), (9061, 'gloveCode', 'g7'),
	(9062, 'articleNumber', '8S4'), (9062, 'displayName_English', 'Child glove'), (9062, 'gloveCode', 'g5'),
	(9061, 'extensibleArticleNumber', '1'), (9062, 'extensibleArticleNumber', '1');
-- Gloves come in the skin tones 1 to 20 (the digit the article number is extended by: their numbers
-- are extensible, the other parts' are not).
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT g.id, 'skinTone', t.value FROM Article g,
		(SELECT '1' AS value UNION ALL SELECT '2' UNION ALL SELECT '3' UNION ALL SELECT '4' UNION ALL SELECT '5'
		UNION ALL SELECT '6' UNION ALL SELECT '7' UNION ALL SELECT '8' UNION ALL SELECT '9' UNION ALL SELECT '10'
		UNION ALL SELECT '11' UNION ALL SELECT '12' UNION ALL SELECT '13' UNION ALL SELECT '14' UNION ALL SELECT '15'
		UNION ALL SELECT '16' UNION ALL SELECT '17' UNION ALL SELECT '18' UNION ALL SELECT '19' UNION ALL SELECT '20') t
	WHERE g.componentId = 107;
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, p.name, p.value FROM Article a,
		(SELECT 'availableIn' AS name, 'all' AS value UNION ALL SELECT 'isServiceFab', '0' UNION ALL SELECT 'excludeFromOrderForm', '0'
		UNION ALL SELECT 'extensibleArticleNumber', '0') p
	WHERE a.componentId BETWEEN 100 AND 107 AND NOT (p.name = 'extensibleArticleNumber' AND a.componentId = 107);

-- Electrical cables, smallest first: battery to elbow, elbow to wrist, wrist to hand, battery to
-- hand (the short build without elbow and wrist), electrodes to elbow and to hand.
INSERT INTO Article (id, componentId, name) VALUES
	(9101, 106, '13E129=BE'), (9102, 106, '13E129=EW'), (9103, 106, '13E129=WH'), (9104, 106, '13E129=BH'),
	(9105, 106, '13E129=IE'), (9106, 106, '13E129=IH');
INSERT INTO ArticleProperty VALUES
	(9101, 'electricalUpConnector', 'el_batt'), (9101, 'electricalDownConnector', 'el_elbow'), (9101, 'size', '1'),
	(9102, 'electricalUpConnector', 'el_elbow'), (9102, 'electricalDownConnector', 'el_wrist'), (9102, 'size', '2'),
	(9103, 'electricalUpConnector', 'el_wrist'), (9103, 'electricalDownConnector', 'el_hand'), (9103, 'size', '3'),
	(9104, 'electricalUpConnector', 'el_batt'), (9104, 'electricalDownConnector', 'el_hand'), (9104, 'size', '4'),
	(9105, 'electricalUpConnector', 'el_electrode'), (9105, 'electricalDownConnector', 'el_elbow'), (9105, 'size', '5'),
	(9106, 'electricalUpConnector', 'el_electrode'), (9106, 'electricalDownConnector', 'el_hand'), (9106, 'size', '6');
INSERT INTO ArticleProperty (articleId, property, value)
	SELECT a.id, 'articleNumber', a.name FROM Article a WHERE a.componentId = 106;

INSERT INTO Assembly (id, category, name, obsolete) VALUES
	(901, 'ConfiguredShoulders', 'UL_SHOULDER', 0),
	(911, 'ConfiguredElbows', 'UL_ELBOW', 0),
	(921, 'ConfiguredWrists', 'UL_WRIST', 0),
	(931, 'ConfiguredTerminalDevices', 'UL_HAND_PASSIVE', 0), (932, 'ConfiguredTerminalDevices', 'UL_HAND_COSMETIC', 0),
	(933, 'ConfiguredTerminalDevices', 'UL_HOOK', 0),
	(941, 'ConfiguredMyoElbows', 'MYO_ELBOW', 0),
	(951, 'ConfiguredMyoWrists', 'MYO_WRIST', 0),
	(961, 'ConfiguredMyoTerminalDevices', 'MYO_HAND', 0),
	(971, 'InputAssemblies', 'INPUT_2EL', 0),
	(981, 'BatteryAssemblies', 'BATTERY_STD', 0);
INSERT INTO AssemblyContent (assemblyId, position, articleId, subAssemblyId, isOptionalContent) VALUES
	(901, 1, 9001, NULL, 0), (911, 1, 9011, NULL, 0), (921, 1, 9021, NULL, 0),
	(931, 1, 9031, NULL, 0), (932, 1, 9032, NULL, 0), (933, 1, 9034, NULL, 0),
	(941, 1, 9012, NULL, 0), (951, 1, 9022, NULL, 0), (961, 1, 9033, NULL, 0),
	(971, 1, 9041, NULL, 0), (971, 2, 9041, NULL, 0), (981, 1, 9051, NULL, 0),
	(931, 2, 9061, NULL, 0), (932, 2, 9061, NULL, 0), (961, 2, 9061, NULL, 0);

-- What every upper-limb assembly shares: levels (as each build spells its AmputationLevel),
-- country, sides, patient types, signal strengths and contents it accepts ('all' but for the
-- electric elbow and wrist, which name theirs below: h hand, w wrist rotation, e elbow).
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, p.name, p.value FROM Assembly s,
		(SELECT 'validFor' AS name, 'myoTR' AS value UNION ALL SELECT 'validFor', 'myoTH' UNION ALL SELECT 'validFor', 'MyoSD'
		UNION ALL SELECT 'validFor', 'MyoED' UNION ALL SELECT 'validFor', 'MyoWD' UNION ALL SELECT 'validFor', 'MyoTC'
		UNION ALL SELECT 'validFor', 'BPTR' UNION ALL SELECT 'validFor', 'BPTH' UNION ALL SELECT 'validFor', 'BPSD'
		UNION ALL SELECT 'validFor', 'BPED' UNION ALL SELECT 'validFor', 'BPWD' UNION ALL SELECT 'validFor', 'BPTC'
		UNION ALL SELECT 'validFor', 'cosmeticTR' UNION ALL SELECT 'validFor', 'cosmeticTH' UNION ALL SELECT 'validFor', 'CosmeticSD'
		UNION ALL SELECT 'validFor', 'CosmeticED' UNION ALL SELECT 'validFor', 'CosmeticWD' UNION ALL SELECT 'validFor', 'CosmeticTC'
		UNION ALL SELECT 'availableIn', 'all' UNION ALL SELECT 'side', 'l' UNION ALL SELECT 'side', 'r'
		UNION ALL SELECT 'ValidForPatientType', 'm' UNION ALL SELECT 'ValidForPatientType', 'w' UNION ALL SELECT 'ValidForPatientType', 'c'
		UNION ALL SELECT 'validSignalStrengths', 'NN' UNION ALL SELECT 'validSignalStrengthsBE', 'NN' UNION ALL SELECT 'cocontractionRequired', '0'
		UNION ALL SELECT 'prosthesisContaining', 'all' UNION ALL SELECT 'includeWhenNoHandCircumferenceSpecified', '1'
		UNION ALL SELECT 'validForShowAll', '1' UNION ALL SELECT 'validForNotShowAll', '1'
		UNION ALL SELECT 'systemHeight', '0.0' UNION ALL SELECT 'systemHeightMax', '0.0' UNION ALL SELECT 'priority', '1'
		UNION ALL SELECT 'imageCode', 'imgUL') p
	WHERE s.id BETWEEN 901 AND 999 AND NOT (p.name = 'prosthesisContaining' AND s.id IN (941, 951));
-- The 50 mm lamination ring joins elbows, wrists and terminal devices (wristConnectionDiameter).
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, 'laminationRingDiameter', '50' FROM Assembly s WHERE s.id BETWEEN 901 AND 999 AND (s.category LIKE '%Elbows' OR s.category LIKE '%Wrists');
INSERT INTO AssemblyProperty (assemblyId, property, value)
	SELECT s.id, 'wristConnectionDiameter', '50' FROM Assembly s WHERE s.category LIKE 'Configured%TerminalDevices';
INSERT INTO AssemblyProperty VALUES
	(901, 'articleNumber', '12S4'), (901, 'displayName_English', 'Shoulder joint'), (901, 'baseArticle', '12S4'),
	(901, 'upConnector', 'ul_std'), (901, 'downConnector', 'ul_std'),
	(911, 'articleNumber', '12K44'), (911, 'displayName_English', 'Elbow joint'), (911, 'baseArticle', '12K44'),
	(911, 'upConnector', 'ul_std'), (911, 'downConnector', 'ul_std'), (911, 'compatibleWithCableActivation', '1'),
	(921, 'articleNumber', '10S1'), (921, 'displayName_English', 'Friction wrist'), (921, 'baseArticle', '10S1'),
	(921, 'upConnector', 'ul_std'), (921, 'downConnector', 'ul_std'),
	(931, 'articleNumber', '8K24'), (931, 'displayName_English', 'Passive hand'), (931, 'baseArticle', '8K24'),
	(931, 'upConnector', 'ul_std'), (931, 'type', 'hand'), (931, 'gloveCode', 'g7'),
	(932, 'articleNumber', '8K5='), (932, 'displayName_English', 'Cosmetic hand'), (932, 'baseArticle', '8K5'),
	(932, 'upConnector', 'ul_std'), (932, 'type', 'hand'), (932, 'gloveCode', 'g7'),
	(933, 'articleNumber', '10A60'), (933, 'displayName_English', 'Body-powered hook'), (933, 'baseArticle', '10A60'),
	(933, 'upConnector', 'ul_std'), (933, 'type', 'hook'), (933, 'cableActivated', '1'),
	(941, 'articleNumber', '12K50'), (941, 'displayName_English', 'Electric elbow'), (941, 'baseArticle', '12K50'),
	(941, 'upConnector', 'ul_std'), (941, 'downConnector', 'ul_std'), (941, 'inputs', 'NN'), (941, 'program', 'Digital'),
	(941, 'myoTestCode', 'E1'), (941, 'electricalUpConnector', 'el_elbow+el_elbow'), (941, 'electricalDownConnector', 'el_elbow'),
	(941, 'includesBattery', '0'), (941, 'prosthesisContaining', 'he'), (941, 'prosthesisContaining', 'hwe'),
	(951, 'articleNumber', '10S17'), (951, 'displayName_English', 'Electric wrist rotator'), (951, 'baseArticle', '10S17'),
	(951, 'upConnector', 'ul_std'), (951, 'downConnector', 'ul_std'), (951, 'inputs', 'NN'), (951, 'program', 'Rotation Proportional'),
	(951, 'myoTestCode', 'W1'), (951, 'electricalUpConnector', 'el_wrist'), (951, 'electricalDownConnector', 'el_wrist'),
	(951, 'allowsPronation', '1'), (951, 'includesRotation', '1'), (951, 'inputsBE', 'NN'),
	(951, 'prosthesisContaining', 'hw'), (951, 'prosthesisContaining', 'hwe'),
	(961, 'articleNumber', '8E38'), (961, 'displayName_English', 'Electric hand'), (961, 'baseArticle', '8E38'),
	(961, 'upConnector', 'ul_std'), (961, 'type', 'hand'), (961, 'gloveCode', 'g7'), (961, 'inputs', 'NN'),
	(961, 'program', 'Digital'), (961, 'myoTestCode', 'H1'), (961, 'electricalUpConnector', 'el_hand+el_hand'),
	(961, 'includesBattery', '0'), (961, 'inputsBE', 'NN'),
	(971, 'articleNumber', '13E200'), (971, 'displayName_English', 'Two electrodes'), (971, 'baseArticle', 'NN'),
	(971, 'signalStrengthCh1', 'N'), (971, 'signalStrengthCh2', 'N'), (971, 'electricalDownConnector', 'el_electrode'),
	(981, 'articleNumber', '757B20'), (981, 'displayName_English', 'Battery'), (981, 'baseArticle', '757B20'),
	(981, 'isDefault', '1'), (981, 'electricalDownConnector', 'el_batt');
-- =============================================================================================
-- End of the Upper Limb Prosthesis block
-- =============================================================================================
