/* Stand-in for the native FormatCheck3 library, built as FormatCheck3.dll: it hands out the IFormatCheck3 entry
   table that src/IFormatCheck3.cs declares and does plain work on its input. A check reads the file and writes a
   protocol beside it, a view writes the file's lines numbered instead; document parameters are each file's name and
   type, its size, and the signers in REG mode. The real checker's rules are not rebuilt. */
#include <stdio.h>
#include <stdlib.h>

enum { ERROR_FILE_NOT_FOUND = 2, ERROR_INVALID_DATA = 13, ERROR_WRITE_FAULT = 29 };
enum { LIST_PARAMS, LIST_RESULT, LIST_ERRORS };

typedef struct { const char *ErrorDescription, *ReportBase, *Protocol, *Visual, *Forms, *Destination; } CheckResult;
typedef struct { const char *FilePath, *DocName; int Type; const char *Content; int ContentLength; } InputFile;
typedef void (*Put)(int list, const char *key, const char *value, const char *text);
typedef struct FormatCheck3 FormatCheck3;
struct FormatCheck3
{
	int (*CheckFile)(FormatCheck3 *self, const char *fileName, int viewOnly, CheckResult *result);
	void (*GetDocumentParams)(FormatCheck3 *self, const InputFile *files, int count, const char **signers, int signerCount, Put put);
	void (*Release)(FormatCheck3 *self);
	int reg;
	char output[4096], description[4200];
};

/* The whole file, or NULL with *length -1 when it cannot be read */
static char *ReadFile(const char *fileName, long *length)
{
	FILE *f = fopen(fileName, "rb");
	char *data;
	*length = -1;
	if (!f)
		return NULL;
	fseek(f, 0, SEEK_END);
	*length = ftell(f);
	rewind(f);
	data = malloc(*length + 1);
	*length = fread(data, 1, *length, f);
	fclose(f);
	return data;
}

/* The error of a file whose length ReadFile gave, 0 when it has content, with its text */
static int FileError(long length, const char **text)
{
	*text = length < 0 ? "Файл не найден" : "Файл пуст";
	return length < 0 ? ERROR_FILE_NOT_FOUND : length ? 0 : ERROR_INVALID_DATA;
}

static int CheckFile(FormatCheck3 *self, const char *fileName, int viewOnly, CheckResult *result)
{
	long length, i;
	int error, line = 0;
	char *data = ReadFile(fileName, &length);
	const char *text;
	FILE *out = NULL;
	result->ErrorDescription = result->ReportBase = result->Protocol = result->Visual = result->Forms = result->Destination = "";
	snprintf(self->output, sizeof self->output, "%s.%s.txt", fileName, viewOnly ? "view" : "protocol");
	if ((error = FileError(length, &text)))
		snprintf(self->description, sizeof self->description, "%s: %s", text, fileName);
	else if (!(out = fopen(self->output, "w")))
		error = ERROR_WRITE_FAULT, snprintf(self->description, sizeof self->description, "Не удалось записать %s", self->output);
	else
	{
		for (i = 0; i < length; i++)
		{
			if (!i || data[i - 1] == '\n')
			{
				line++;
				if (viewOnly)
					fprintf(out, "%6d  ", line);
			}
			if (viewOnly)
				fputc(data[i], out);
		}
		if (viewOnly)
			result->Visual = self->output;
		else
		{
			fprintf(out, "%s check\nbytes: %ld\nlines: %d\nerrors: 0\n", self->reg ? "REG" : "REF", length, line);
			result->Protocol = self->output;
		}
	}
	if (out)
		fclose(out);
	if (error)
		result->ErrorDescription = self->description;
	free(data);
	return error;
}

static void GetDocumentParams(FormatCheck3 *self, const InputFile *files, int count, const char **signers, int signerCount, Put put)
{
	char number[32];
	const char *text;
	int i, error;
	for (i = 0; i < count; i++)
	{
		long length = files[i].ContentLength;
		free(files[i].Content ? NULL : ReadFile(files[i].FilePath, &length));
		snprintf(number, sizeof number, "%d", files[i].Type);
		put(LIST_PARAMS, files[i].DocName, number, NULL);
		if ((error = FileError(length, &text)))
		{
			snprintf(number, sizeof number, "%d", error);
			put(LIST_ERRORS, files[i].DocName, number, text);
		}
		else
		{
			snprintf(number, sizeof number, "%ld", length);
			put(LIST_RESULT, files[i].DocName, number, NULL);
		}
	}
	for (i = 0; self->reg && i < signerCount; i++)
		put(LIST_PARAMS, "Signer", signers[i], NULL);
}

static void Release(FormatCheck3 *self)
{
	free(self);
}

static FormatCheck3 *Create(int reg)
{
	FormatCheck3 *self = calloc(1, sizeof *self);
	self->CheckFile = CheckFile;
	self->GetDocumentParams = GetDocumentParams;
	self->Release = Release;
	self->reg = reg;
	return self;
}

FormatCheck3 *CreateFormatCheck3_REF(void)
{
	return Create(0);
}

FormatCheck3 *CreateFormatCheck3_REG(void)
{
	return Create(1);
}
