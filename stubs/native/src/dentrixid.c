/*
 * A stand-in for the native face of DentrixID.dll (DentrixId_Open, DentrixId_Find,
 * DentrixId_Close as DentrixConverter's DentrixIDClass declares them), built as libDentrixID.so by
 * ../build.sh and mapped with <dllmap> in ../config/DentrixConverter.exe.config. Each export
 * forwards to DentrixId's managed DentrixId.DentrixIdExports in the calling program's running Mono,
 * through the embedding API (the symbols bind to the mono executable; no -lmono).
 * Strings are the caller's ANSI buffers (UTF-8 under Mono), passed on as pointers.
 */
#include <stdint.h>
#include <mono/metadata/appdomain.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>
#include <mono/metadata/threads.h>

/* Not in the public headers: a P/Invoke arrives in GC-safe mode, managed code needs GC-unsafe. */
extern void *mono_threads_enter_gc_unsafe_region(void **stackdata);
extern void mono_threads_exit_gc_unsafe_region(void *cookie, void **stackdata);

/* DentrixId_Find's answer when the managed side cannot be reached (DentrixConverter: "other" is an error). */
#define FIND_ERROR 4

/*
 * Calls DentrixIdExports.<name> in the caller's application domain (a thread that Mono does not
 * know is attached to the root domain). DentrixId.dll is found as the application loads its
 * assemblies: already loaded, or by name in the application's folder. The int32 result is put
 * into *result (kept as it is when the method is missing or throws, or returns void).
 */
static void invoke(const char *name, int argc, void **args, int32_t *result)
{
    MonoDomain *domain = mono_domain_get();
    MonoAssemblyName *aname;
    MonoAssembly *assembly;
    MonoImageOpenStatus status;
    MonoClass *klass;
    MonoMethod *method;
    MonoObject *boxed, *exc = NULL;
    void *stackdata, *cookie;

    if (!domain)
        mono_thread_attach(domain = mono_get_root_domain());
    cookie = mono_threads_enter_gc_unsafe_region(&stackdata);

    assembly = mono_domain_assembly_open(domain, "DentrixId");
    if (!assembly && (aname = mono_assembly_name_new("DentrixId"))) {
        assembly = mono_assembly_load(aname, NULL, &status);
        mono_assembly_name_free(aname);
    }
    klass = assembly ? mono_class_from_name(mono_assembly_get_image(assembly), "DentrixId", "DentrixIdExports") : NULL;
    method = klass ? mono_class_get_method_from_name(klass, name, argc) : NULL;
    if (method) {
        boxed = mono_runtime_invoke(method, NULL, args, &exc);
        if (!exc && boxed && result)
            *result = *(int32_t *)mono_object_unbox(boxed);
    }

    mono_threads_exit_gc_unsafe_region(cookie, &stackdata);
}

/* The handle for DentrixId_Find and DentrixId_Close; 0 when the practice data cannot be opened. */
uint32_t DentrixId_Open(char *path)
{
    int32_t handle = 0;
    invoke("Open", 1, (void *[]){ &path }, &handle);
    return (uint32_t)handle;
}

void DentrixId_Close(uint32_t handle)
{
    invoke("Close", 1, (void *[]){ &handle }, NULL);
}

/*
 * uid, last, first and middle hold the search; every buffer gets the patient found.
 * 0 match, 1 renamed, 2 and 3 not found (orphan), 4 error.
 */
int32_t DentrixId_Find(uint32_t handle, char *id, char *uid, char *last, char *first, char *middle,
                       char *dob, char *ssn, char *dentist)
{
    int32_t result = FIND_ERROR;
    invoke("Find", 9, (void *[]){ &handle, &id, &uid, &last, &first, &middle, &dob, &ssn, &dentist }, &result);
    return result;
}
