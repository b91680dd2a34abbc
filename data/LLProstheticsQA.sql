-- The question-and-answer database (LLProstheticsQA): schema and a small sample questionnaire.
-- OBDA runs this script into data/LLProstheticsQA.db at first use.
-- A category holds questions, a question holds answers; each answer carries the restrictions
-- (catalogue property = value) that its choice adds to the query of the category's component.
-- Column types are the ones the engine casts to: INT -> int (every id and foreign key),
-- SMALLINT -> short (answerType, dataType), BIT -> bool, FLOAT -> double, DATETIME -> DateTime,
-- NVARCHAR -> string. Every string column of Translations is read as a language.
-- Coded values: answerType 1 YesNo, 2 List, 3 MultipleSelections, 4 OptionList, 5 FreeformText;
-- dataType / propertyDataType 1 Text, 2 Bool (answer codes '1' / '0'), 3 Int, 4 Double;
-- sortOrder 1 ascending, -1 descending, 0 none.

-- ---------------------------------------------------------------------------------------------
-- Schema
-- ---------------------------------------------------------------------------------------------
-- dataversion '1' filters questions on the app<Name> columns; any other value on the validity tables.
CREATE TABLE DBConfig (dataversion NVARCHAR(10) NOT NULL, releaseVersion NVARCHAR(20) NOT NULL, releaseDate DATETIME NOT NULL);

-- id plus one column per language, nothing else.
CREATE TABLE Translations (id INT NOT NULL PRIMARY KEY, English NVARCHAR(4000) NULL, German NVARCHAR(4000) NULL);

CREATE TABLE ValidityDefinitions (ValidityID INT NOT NULL PRIMARY KEY, ValidityName NVARCHAR(50) NOT NULL);
CREATE TABLE JobType (id INT NOT NULL PRIMARY KEY, jobTypeName NVARCHAR(50) NOT NULL);

CREATE TABLE Category (
	id INT NOT NULL PRIMARY KEY, descriptionID INT NOT NULL, categoryCode NVARCHAR(50) NOT NULL UNIQUE,
	comment NVARCHAR(255) NOT NULL DEFAULT '', osComponentName NVARCHAR(100) NOT NULL DEFAULT '',
	orderDefaultQuantity INT NOT NULL DEFAULT 1, orderMinQuantity INT NOT NULL DEFAULT 0, orderMaxQuantity INT NOT NULL DEFAULT 20,
	isOptional BIT NOT NULL DEFAULT 0, initiallyRequiredByUser BIT NOT NULL DEFAULT 1, removableForLowClearance BIT NOT NULL DEFAULT 1,
	lockDuringValidation BIT NOT NULL DEFAULT 0, isAssembly BIT NOT NULL DEFAULT 0, isStructural BIT NOT NULL DEFAULT 0);
CREATE TABLE CategoryValidities (categoryID INT NOT NULL, validityID INT NOT NULL, PRIMARY KEY (categoryID, validityID));

-- queryComponent: the catalogue component (or assembly category, for filters) the options come from;
-- queryProperty: the property whose values are the options; queryKeyProperty: the value matched to
-- answer codes when it differs from queryProperty.
CREATE TABLE Question (
	id INT NOT NULL PRIMARY KEY, categoryID INT NOT NULL, textID INT NOT NULL, descriptiveTextID INT NULL, comment NVARCHAR(255) NULL,
	answerType SMALLINT NOT NULL, dataType SMALLINT NOT NULL,
	defaultAnswerBool BIT NULL DEFAULT 0, defaultAnswerDouble FLOAT NULL, defaultAnswerLong INT NULL, defaultAnswerText NVARCHAR(255) NULL,
	questionCode NVARCHAR(50) NOT NULL, queryProperty NVARCHAR(100) NOT NULL DEFAULT '', queryComponent NVARCHAR(100) NOT NULL DEFAULT '',
	queryComparisonType NVARCHAR(10) NOT NULL DEFAULT '=', queryKeyProperty NVARCHAR(100) NOT NULL DEFAULT '',
	displayOrder INT NOT NULL DEFAULT 100, width INT NOT NULL DEFAULT 0, height INT NULL DEFAULT 0, sortOrder INT NOT NULL DEFAULT 0,
	numberOfColumns INT NOT NULL DEFAULT 1, changeLevel INT NOT NULL DEFAULT 0, preferenceWeighting FLOAT NOT NULL DEFAULT 1,
	useDisplayOrderForSort BIT NULL DEFAULT 0, questionHidden BIT NOT NULL DEFAULT 0, isAutomaticallyChangeable BIT NOT NULL DEFAULT 0,
	hideIfOnlyOneOptionAvailable BIT NOT NULL DEFAULT 0, hideOnlyInValidationMode BIT NOT NULL DEFAULT 0, keepPreferredValue BIT NOT NULL DEFAULT 0,
	validProduction BIT NOT NULL DEFAULT 1, validCustomer BIT NOT NULL DEFAULT 1, showOnlyWhenPrevQuestionAnswered BIT NOT NULL DEFAULT 0,
	invertBooleanAnswers BIT NOT NULL DEFAULT 0, simpleFilter BIT NOT NULL DEFAULT 0, questionDisabled BIT NOT NULL DEFAULT 0,
	showQuestionTextAboveAnswers BIT NOT NULL DEFAULT 0,
	appTT BIT NOT NULL DEFAULT 1, appTF BIT NOT NULL DEFAULT 1, appES BIT NOT NULL DEFAULT 1, appSS BIT NOT NULL DEFAULT 1,
	appKD BIT NOT NULL DEFAULT 1, appHD BIT NOT NULL DEFAULT 1, appSymes BIT NOT NULL DEFAULT 1, appChopart BIT NOT NULL DEFAULT 1);
CREATE TABLE QuestionValidities (questionID INT NOT NULL, validityID INT NOT NULL, PRIMARY KEY (questionID, validityID));
CREATE TABLE QuestionJobTypes (questionID INT NOT NULL, jobTypeID INT NOT NULL DEFAULT 1, PRIMARY KEY (jobTypeID, questionID));

CREATE TABLE Answer (
	id INT NOT NULL PRIMARY KEY, questionID INT NOT NULL, textID INT NOT NULL, descriptiveTextID INT NULL, comment NVARCHAR(255) NULL,
	answerCode NVARCHAR(50) NOT NULL, isDefault BIT NOT NULL DEFAULT 0, displayOrder INT NOT NULL DEFAULT 100,
	requiresProductionInfo BIT NOT NULL DEFAULT 0, answerDisabled BIT NOT NULL DEFAULT 0,
	appTT BIT NOT NULL DEFAULT 1, appTF BIT NOT NULL DEFAULT 1, appES BIT NOT NULL DEFAULT 1, appSS BIT NOT NULL DEFAULT 1,
	isAnswerIfNoMultipleChoiceSelectionMade BIT NOT NULL DEFAULT 0, descriptiveImage IMAGE NULL);
CREATE TABLE AnswerValidities (answerID INT NOT NULL, validityID INT NOT NULL, PRIMARY KEY (answerID, validityID));

-- A restriction belongs to an answer (answerID set) or to a question without answers (questionID set).
CREATE TABLE Restriction (
	id INT NOT NULL PRIMARY KEY, questionID INT NULL, answerID INT NULL, propertyName NVARCHAR(100) NOT NULL,
	propertyDataType SMALLINT NOT NULL, isConditionForDefault BIT NOT NULL DEFAULT 0,
	propertyValueBool BIT NULL, propertyValueDouble FLOAT NULL, propertyValueLong INT NULL, propertyValueText NVARCHAR(255) NULL,
	comparisonType NVARCHAR(10) NOT NULL DEFAULT '=');

-- The question is shown only while the answer is selected.
CREATE TABLE DependantQuestion (id INT NOT NULL PRIMARY KEY, answerID INT NOT NULL, questionID INT NOT NULL);

-- ---------------------------------------------------------------------------------------------
-- Release and lookups
-- ---------------------------------------------------------------------------------------------
INSERT INTO DBConfig VALUES ('2', '0001.0001', '2024-05-01 00:00:00');
INSERT INTO ValidityDefinitions VALUES (1, 'all'), (2, 'TT'), (3, 'TF'), (4, 'ES');
INSERT INTO JobType VALUES (1, 'all'), (2, 'TT'), (3, 'TF'), (4, 'KD'), (5, 'HD'), (6, 'Symes'), (7, 'Chopart');

-- ---------------------------------------------------------------------------------------------
-- Texts: categories 1-13, questions 101-116, descriptive texts 150-, answers 201-232.
-- The German help text of question 101 is not written yet (NULL): the engine shows no help text
-- there; a language the table lacks (the program's "en") falls back to English.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Translations (id, English, German) VALUES
	(1, 'Inner liner', 'Innenliner'), (2, 'Socket', 'Schaft'), (3, 'Socket style', 'Schaftform'), (4, 'Sock', 'Strumpf'),
	(5, 'Distal cup', 'Distalkappe'), (6, 'Outer liner', 'Außenliner'), (7, 'Knee sleeve', 'Kniekappe'), (8, 'Valve', 'Ventil'),
	(9, 'Foot', 'Fuß'), (10, 'Socket adapter', 'Schaftadapter'), (11, 'Structural', 'Strukturteile'),
	(12, 'Knee joint', 'Kniegelenk'), (13, 'Hip joint', 'Hüftgelenk'),
	(101, 'Liner material', 'Linermaterial'), (102, 'Wall thickness', 'Wandstärke'), (103, 'Distal attachment', 'Distale Befestigung'),
	(104, 'Suspension', 'Haftung'), (105, 'Socket material', 'Schaftmaterial'), (106, 'Vacuum socket', 'Vakuumschaft'),
	(107, 'Sock ply', 'Strumpflagen'), (108, 'Cup size', 'Kappengröße'), (109, 'Outer liner material', 'Außenlinermaterial'),
	(110, 'Sleeve material', 'Kniekappenmaterial'), (111, 'Valve type', 'Ventilart'),
	(112, 'Material', 'Material'), (113, 'Material', 'Material'), (114, 'Material', 'Material'),
	(115, 'Includes tube', 'Mit Rohr'), (116, 'Material', 'Material'),
	(150, 'Choose the material of the liner.', NULL),
	(201, 'Silicone', 'Silikon'), (202, 'TPE', 'TPE'), (203, '3 mm', '3 mm'), (204, '6 mm', '6 mm'),
	(205, 'Pin', 'Pin'), (206, 'None', 'Keine'),
	(207, 'TSWB', 'TSWB'), (208, 'PTB', 'PTB'), (209, 'Laminate', 'Laminat'), (210, 'Thermoplastic', 'Thermoplast'),
	(211, 'Yes', 'Ja'), (212, 'No', 'Nein'), (213, '1 ply', '1-lagig'), (214, '3 ply', '3-lagig'),
	(215, '20 mm', '20 mm'), (216, '25 mm', '25 mm'), (217, 'Pelite', 'Pelite'), (218, 'Silicone', 'Silikon'),
	(219, 'Gel', 'Gel'), (220, 'Textile', 'Textil'), (221, 'Expulsion', 'Auslass'), (222, 'Electronic', 'Elektronisch'),
	(223, 'Carbon', 'Carbon'), (224, 'Titanium', 'Titan'), (225, 'Titanium', 'Titan'), (226, 'Aluminium', 'Aluminium'),
	(227, 'Aluminium', 'Aluminium'), (228, 'Titanium', 'Titan'), (229, 'Yes', 'Ja'), (230, 'No', 'Nein'),
	(231, 'Steel', 'Stahl'), (232, 'Titanium', 'Titan');

-- ---------------------------------------------------------------------------------------------
-- Categories: the questioners (socket specification) and the filters (component rows, isAssembly)
-- ---------------------------------------------------------------------------------------------
INSERT INTO Category (id, descriptionID, categoryCode, comment, osComponentName, isOptional, initiallyRequiredByUser, isAssembly, isStructural) VALUES
	(1, 1, 'innerLiner', '', 'Inner Liners', 1, 0, 0, 0), (2, 2, 'socket', '', 'Sockets', 0, 1, 0, 0),
	(3, 3, 'socketStyle', '', 'Socket Style', 0, 1, 0, 0), (4, 4, 'sock', '', 'Socks', 1, 0, 0, 0),
	(5, 5, 'distalCup', '', 'Distal Cups', 1, 0, 0, 0), (6, 6, 'outerLiner', '', 'Outer Liners', 1, 0, 0, 0),
	(7, 7, 'sleeve', '', 'Sleeves', 1, 0, 0, 0), (8, 8, 'valve', '', 'Valves', 0, 1, 0, 0),
	(9, 9, 'foot', '', 'FootAssemblies', 0, 1, 1, 0), (10, 10, 'socketAdapter', '', 'SocketAdapterAssemblies', 0, 1, 1, 0),
	(11, 11, 'structural', '', 'StructuralAssemblies', 0, 1, 1, 1), (12, 12, 'kneeJoint', '', 'KneeAssemblies', 0, 1, 1, 0),
	(13, 13, 'hipJoint', '', 'HipAssemblies', 0, 1, 1, 0);

-- ---------------------------------------------------------------------------------------------
-- Questions. A question's options are the catalogue values still possible under the answers
-- before it; filter questions (simpleFilter 1) list the values of their assembly category.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Question (id, categoryID, textID, descriptiveTextID, questionCode, answerType, dataType, queryProperty, queryComponent, queryKeyProperty, displayOrder, sortOrder, simpleFilter) VALUES
	(101, 1, 101, 150, 'linerMaterial', 4, 1, 'material', 'Inner Liners', '', 10, 1, 0),
	(102, 1, 102, NULL, 'linerThickness', 4, 3, 'thickness', 'Inner Liners', '', 20, 1, 0),
	(103, 1, 103, NULL, 'linerDistalAttachment', 4, 2, 'distalAttachment', 'Inner Liners', '', 30, 0, 0),
	(104, 3, 104, NULL, 'suspension', 4, 2, 'TSWB', 'Socket Style', '', 10, 0, 0),
	(105, 2, 105, NULL, 'socketMaterial', 4, 1, 'material', 'Sockets', '', 10, 1, 0),
	(106, 2, 106, NULL, 'vacuum', 4, 2, 'vacuumSocket', 'Sockets', '', 20, 0, 0),
	(107, 4, 107, NULL, 'sockPly', 4, 3, 'ply', 'Socks', '', 10, 1, 0),
	(108, 5, 108, NULL, 'cupSize', 2, 3, 'cupSize', 'Distal Cups', '', 10, 1, 0),
	(109, 6, 109, NULL, 'outerLinerMaterial', 4, 1, 'material', 'Outer Liners', '', 10, 1, 0),
	(110, 7, 110, NULL, 'sleeveMaterial', 4, 1, 'material', 'Sleeves', '', 10, 1, 0),
	(111, 8, 111, NULL, 'valveType', 4, 1, 'valveType', 'Valves', '', 10, 1, 0),
	(112, 9, 112, NULL, 'footMaterial', 3, 1, 'material', 'FootAssemblies', '', 10, 1, 1),
	(113, 10, 113, NULL, 'socketAdapterMaterial', 3, 1, 'material', 'SocketAdapterAssemblies', '', 10, 1, 1),
	(114, 11, 114, NULL, 'structuralMaterial', 3, 1, 'material', 'StructuralAssemblies', '', 10, 1, 1),
	(115, 12, 115, NULL, 'kneeIncludesTube', 3, 2, 'includesTube', 'KneeAssemblies', '', 10, 0, 1),
	(116, 13, 116, NULL, 'hipMaterial', 3, 1, 'material', 'HipAssemblies', '', 10, 1, 1);

-- Every category, question and answer is valid for all applications and job types.
INSERT INTO CategoryValidities SELECT id, 1 FROM Category;
INSERT INTO QuestionValidities SELECT id, 1 FROM Question;
INSERT INTO QuestionJobTypes (questionID, jobTypeID) SELECT id, 1 FROM Question;

-- ---------------------------------------------------------------------------------------------
-- Answers: the code is the catalogue value the answer stands for. Outer liner "pelite" is the default.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Answer (id, questionID, textID, answerCode, isDefault, displayOrder) VALUES
	(201, 101, 201, 'silicone', 0, 1), (202, 101, 202, 'tpe', 0, 2),
	(203, 102, 203, '3', 0, 1), (204, 102, 204, '6', 0, 2),
	(205, 103, 205, '1', 0, 1), (206, 103, 206, '0', 0, 2),
	(207, 104, 207, '1', 0, 1), (208, 104, 208, '0', 0, 2),
	(209, 105, 209, 'laminate', 0, 1), (210, 105, 210, 'thermoplastic', 0, 2),
	(211, 106, 211, '1', 0, 1), (212, 106, 212, '0', 0, 2),
	(213, 107, 213, '1', 0, 1), (214, 107, 214, '3', 0, 2),
	(215, 108, 215, '20', 0, 1), (216, 108, 216, '25', 0, 2),
	(217, 109, 217, 'pelite', 1, 1), (218, 109, 218, 'silicone', 0, 2),
	(219, 110, 219, 'gel', 0, 1), (220, 110, 220, 'textile', 0, 2),
	(221, 111, 221, 'expulsion', 0, 1), (222, 111, 222, 'electronic', 0, 2),
	(223, 112, 223, 'carbon', 0, 1), (224, 112, 224, 'titan', 0, 2),
	(225, 113, 225, 'titan', 0, 1), (226, 113, 226, 'alu', 0, 2),
	(227, 114, 227, 'alu', 0, 1), (228, 114, 228, 'titan', 0, 2),
	(229, 115, 229, '1', 0, 1), (230, 115, 230, '0', 0, 2),
	(231, 116, 231, 'ssteel', 0, 1), (232, 116, 232, 'titan', 0, 2);
INSERT INTO AnswerValidities SELECT id, 1 FROM Answer;

-- The linerDistalAttachment question is asked only for silicone liners.
INSERT INTO DependantQuestion VALUES (1, 201, 103);

-- ---------------------------------------------------------------------------------------------
-- Restrictions: one per answer, property = value in the column of its data type.
-- ---------------------------------------------------------------------------------------------
INSERT INTO Restriction (id, questionID, answerID, propertyName, propertyDataType, propertyValueBool, propertyValueLong, propertyValueText, comparisonType) VALUES
	(1, NULL, 201, 'material', 1, NULL, NULL, 'silicone', '='), (2, NULL, 202, 'material', 1, NULL, NULL, 'tpe', '='),
	(3, NULL, 203, 'thickness', 3, NULL, 3, NULL, '='), (4, NULL, 204, 'thickness', 3, NULL, 6, NULL, '='),
	(5, NULL, 205, 'distalAttachment', 2, 1, NULL, NULL, '='), (6, NULL, 206, 'distalAttachment', 2, 0, NULL, NULL, '='),
	(7, NULL, 207, 'TSWB', 2, 1, NULL, NULL, '='), (8, NULL, 208, 'TSWB', 2, 0, NULL, NULL, '='),
	(9, NULL, 209, 'material', 1, NULL, NULL, 'laminate', '='), (10, NULL, 210, 'material', 1, NULL, NULL, 'thermoplastic', '='),
	(11, NULL, 211, 'vacuumSocket', 2, 1, NULL, NULL, '='), (12, NULL, 212, 'vacuumSocket', 2, 0, NULL, NULL, '='),
	(13, NULL, 213, 'ply', 3, NULL, 1, NULL, '='), (14, NULL, 214, 'ply', 3, NULL, 3, NULL, '='),
	(15, NULL, 215, 'cupSize', 3, NULL, 20, NULL, '='), (16, NULL, 216, 'cupSize', 3, NULL, 25, NULL, '='),
	(17, NULL, 217, 'material', 1, NULL, NULL, 'pelite', '='), (18, NULL, 218, 'material', 1, NULL, NULL, 'silicone', '='),
	(19, NULL, 219, 'material', 1, NULL, NULL, 'gel', '='), (20, NULL, 220, 'material', 1, NULL, NULL, 'textile', '='),
	(21, NULL, 221, 'valveType', 1, NULL, NULL, 'expulsion', '='), (22, NULL, 222, 'valveType', 1, NULL, NULL, 'electronic', '='),
	(23, NULL, 223, 'material', 1, NULL, NULL, 'carbon', '='), (24, NULL, 224, 'material', 1, NULL, NULL, 'titan', '='),
	(25, NULL, 225, 'material', 1, NULL, NULL, 'titan', '='), (26, NULL, 226, 'material', 1, NULL, NULL, 'alu', '='),
	(27, NULL, 227, 'material', 1, NULL, NULL, 'alu', '='), (28, NULL, 228, 'material', 1, NULL, NULL, 'titan', '='),
	(29, NULL, 229, 'includesTube', 2, 1, NULL, NULL, '='), (30, NULL, 230, 'includesTube', 2, 0, NULL, NULL, '='),
	(31, NULL, 231, 'material', 1, NULL, NULL, 'ssteel', '='), (32, NULL, 232, 'material', 1, NULL, NULL, 'titan', '=');

-- The suspension question's two answers stand side by side, so that it fits the socket handle's
-- style area above the socket questions.
UPDATE Question SET numberOfColumns = 2 WHERE id = 104;
